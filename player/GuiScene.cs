/*
 * Builds the main-menu scene in code. Shared services come first, then a canvas whose navigation
 * controller opens on a main screen and can show a hidden collections screen, then the camera and
 * container used by the map window. Ui<T> makes every UI element as a child object with a
 * RectTransform, Button wires a click to a controller method, and Set fills private serialized
 * fields by reflection. A renamed private field therefore fails only at run time.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Player
{
    // The GUI scene: the main menu, as the Unity project placed it.
    internal static class GuiScene
    {
        public static void Build()
        {
            Scenes.PlaceGuiStarter();
            Scenes.Place<VersionChecker>("VersionChecker", c =>
            {
                // Android and iOS both check the same version file on the server.
                c.AndroidVersionFileUrl = c.IosVersionFileUrl = ServerStart.Url + ServerStart.VersionFile;
                c.DeltaVersionToForceUpdate = 1;
                c.ShowDialogDelay = 1;
            });
            // The menu loads only the three interface sounds, in this order.
            Scenes.Place<AudioManager>("AudioManager", c => c.Clips = Array.ConvertAll(
                new[] { "button_click", "window_open", "window_close" }, n => Resources.Load<AudioClip>("Audio/" + n)));
            Scenes.Place<GameBackgroundMelodyPlayer>("MenuMelody", c =>
                c.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/MenuMelody"));
            Scenes.Place<GameNotificationsManager>("GameNotificationsManager");
            // uGUI buttons receive clicks only through an EventSystem in the scene.
            Scenes.Place<EventSystem>("EventSystem");
            var canvas = Scenes.Place<MainMenuNavigationController>("Canvas");
            // The main screen is built under the canvas and becomes the popup the navigation shows
            // at start.
            canvas.StartPopup = MainScreen(canvas.transform).gameObject;
            // Built after the main screen, so it is the later sibling and draws above it once
            // shown.
            Collections(canvas);
            // WindowMap's scene objects, for when it is opened (GUIStarter.StartWindow or code).
            Scenes.Place<MapCamera>("MapCamera", c =>
            {
                // A half-height of 640 units means the map view spans 1280 units from top to
                // bottom.
                c.gameObject.AddComponent<Camera>().orthographicSize = 640f;
                c.gameObject.AddComponent<tk2dCamera>();
            });
            // Only a name is set here; nothing in this code keeps a reference to it.
            new GameObject("IslandsContainer");
        }

        /// <summary>
        /// Children are added in turn, so later ones draw above earlier ones. ClosedBox gets its
        /// own Animation and opens the chest on click, while OpenedBox gets no button.
        /// </summary>
        private static MainScreenUIController MainScreen(Transform canvas)
        {
            var s = Ui<MainScreenUIController>(canvas, "MainScreen");
            s.ClosedBox = Ui<Image>(s.transform, "ClosedBox");
            s.ClosedBox.gameObject.AddComponent<Animation>();
            Button(s.ClosedBox.gameObject, s.OpenChest);
            s.OpenedBox = Ui<Image>(s.transform, "OpenedBox");
            // The cast holds because Ui gives every object a RectTransform.
            s.DropCollectionsPoint = (RectTransform)Ui<Image>(s.transform, "DropCollectionsPoint").transform;
            s.ChestStarsCount = Ui<Text>(s.transform, "ChestStarsCount");
            // The star icon sits inside the star-count text.
            Ui<Image>(s.ChestStarsCount.transform, "StarIcon");
            s.ChestDailyTimer = Ui<Text>(s.transform, "ChestDailyTimer");
            s.ChestSwitchTargetAnimation = s.gameObject.AddComponent<Animation>();
            s.NewCollectionItemsCount = Ui<Text>(s.transform, "NewCollectionItemsCount");
            s.CollectionDropItemPrefab = Resources.Load<GameObject>("Prefabs/GUI/CollectionDropItem");
            Button(Ui<Image>(s.transform, "Play").gameObject, s.OnPlayButtonPressed);
            Button(Ui<Image>(s.transform, "Settings").gameObject, s.OnSettingsButtonPressed);
            Button(Ui<Image>(s.transform, "Collections").gameObject, s.OnCollectionsButtonPressed);
            return s;
        }

        // One page per collection of Metadata/Collections: its collect button first, then its cards.
        private static void Collections(MainMenuNavigationController navigation)
        {
            var screen = Ui<HorizontalScrollSnap>(navigation.transform, "CollectionsScreen");
            screen.gameObject.AddComponent<CollectionScreenUIController>();
            // Hidden until navigation opens it. Pages and cards created below an inactive parent
            // get their Awake only on activation, and by then Set has already written their IDs.
            screen.gameObject.SetActive(false);
            var content = Ui<Image>(screen.transform, "Content").transform;
            // The arrows step the snap scroller one page, and Back closes whatever navigation
            // shows on top.
            Button(Ui<Image>(screen.transform, "Previous").gameObject, screen.PreviousScreen);
            Button(Ui<Image>(screen.transform, "Next").gameObject, screen.NextScreen);
            Button(Ui<Image>(screen.transform, "Back").gameObject, navigation.CloseTop);
            foreach (var collection in CollectionsProvider.Meta.Collections)
            {
                // Each page object is named by its collection key, and the same key goes into its
                // private ID field; cards below do the same with item keys.
                var page = Ui<CollectionUIController>(content, collection.Key);
                Set(page, "_collectionID", collection.Key);
                Ui<Text>(page.transform, "BuildesCount");
                var collect = Ui<Image>(page.transform, "Collect").gameObject;
                // The collect button gets no listener here.
                collect.AddComponent<Button>();
                Ui<Image>(collect.transform, "Icon");
                Ui<Text>(collect.transform, "Text");
                // Cards follow the collect button inside the page, in the order the items
                // dictionary enumerates its keys.
                foreach (var item in collection.Value.Items.Keys)
                {
                    var card = Ui<CollectionUIItem>(page.transform, item);
                    Set(card, "_collectionItemID", item);
                    card.gameObject.AddComponent<Image>();
                    card.gameObject.AddComponent<Animation>();
                    var active = Ui<Image>(card.transform, "ItemActive");
                    active.gameObject.AddComponent<Animation>();
                    Ui<Text>(active.transform, "Amount").gameObject.AddComponent<Animation>();
                }
            }
        }

        /// <summary>
        /// A RectTransform is added first so the object is a UI element. SetParent with
        /// worldPositionStays false keeps its local layout under the parent instead of preserving
        /// its world position.
        /// </summary>
        private static T Ui<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Callers pass objects carrying an Image, which gives the click a graphic to hit. Each
        /// call adds a new Button.
        /// </summary>
        private static void Button(GameObject go, UnityEngine.Events.UnityAction onClick)
        {
            go.AddComponent<Button>().onClick.AddListener(onClick);
        }

        // An Inspector value of a private [SerializeField].
        private static void Set(Component c, string field, object value)
        {
            // GetField looks for a non-public instance field on the component's runtime type. A
            // name it does not find gives null, and SetValue then throws.
            c.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(c, value);
        }
    }
}
