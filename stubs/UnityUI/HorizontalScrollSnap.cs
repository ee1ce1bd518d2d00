// Stand-in for UnityEngine.UI.Extensions.HorizontalScrollSnap (Unity UI Extensions): the pages are the children of
// the child named "Content" (or of this object if there is none); changing page raises OnSelectionPageChangedEvent.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        [Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int> { }

        public bool JumpOnEnable = true;
        SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public SelectionPageChangedEvent OnSelectionPageChangedEvent
        {
            get { return m_OnSelectionPageChangedEvent; }
            set { m_OnSelectionPageChangedEvent = value; }
        }

        public int CurrentPage { get; private set; }

        public void GoToScreen(int screenIndex)
        {
            var content = transform.Find("Content");
            int pages = (content != null ? content : transform).childCount;
            if (screenIndex < 0 || screenIndex >= pages || screenIndex == CurrentPage) return;
            CurrentPage = screenIndex;
            OnSelectionPageChangedEvent.Invoke(screenIndex);
        }

        public void NextScreen() { GoToScreen(CurrentPage + 1); }

        public void PreviousScreen() { GoToScreen(CurrentPage - 1); }
    }
}
