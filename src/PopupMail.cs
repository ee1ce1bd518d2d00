/*
 * Lists the player's mail: inbox items first, then outgoing requests, in a grid of PartMail rows.
 * Init places the panel at a start position chosen by screen resolution and creates one group of
 * rows. BuildMailList adds groups when the rows are too few and binds each row to its item. The
 * Send All and Accept All buttons call the mail service, then mark the matching rows inactive. The
 * popup closes when no active rows of the other kind remain.
 */
using UnityEngine;

public class PopupMail : BasePopup
{
    /// <summary>
    /// Number of PartMail rows created in one group.
    /// </summary>
    public const int LimitInBox = 4;
    private PartMail[] _mails;
    private UIGrid _grid;

    protected override void Init()
    {
        base.Init();

        Transform body = Body.transform.Find("Body");
        Vector3 resolution = ConstantsForResolution.MixingStartPosition[GUIResolution.ResolutionIndex];
        // The tween starts from the same resolution-based position the body is placed at, so the
        // opening animation does not jump.
        body.GetComponent<TweenPosition>().from = resolution;
        body.localPosition = resolution;

        _grid = Body.GetComponentInChildren<UIGrid>();
        CreateGroup<PartMail>(LimitInBox);

        // The rows are collected after CreateGroup, so _mails holds every created row.
        _mails = Body.GetComponentsInChildren<PartMail>();
    }

    public override void Show()
    {
        base.Show();
        BuildMailList();
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["PopupName"].text = Translator.Translate("mailPopupName");
        Labels["Message"].text = Translator.Translate("mailMessage");
        Labels["SendAll"].text = Translator.Translate("mailBtnSendAll");
        Labels["AcceptAll"].text = Translator.Translate("mailBtnAcceptAll");
    }

    private void BuildMailList()
    {
        // A null ActualMail counts as empty mail, so the popup shows only the empty-mail message.
        var inboxCount = MailService.ActualMail == null ? 0 : MailService.ActualMail.Inbox.Count;
        var requestsCount = inboxCount + (MailService.ActualMail == null ? 0 : MailService.ActualMail.Requests.Count);

        Labels["Message"].gameObject.SetActive(requestsCount == 0);

        if (_mails.Length < requestsCount)
        {
            // Adds groups for the shortfall, plus one. For example, with 4 rows and 3 inbox items
            // plus 2 requests, the count is 5, so it adds ceil(1/4)+1 = 2 groups and collects the
            // rows again.
            CreateGroup<ScrollItemBox>(Mathf.CeilToInt((requestsCount - _mails.Length) / (float)LimitInBox) + 1);
            _mails = Body.GetComponentsInChildren<PartMail>();
        }

        for (int i = 0; i < _mails.Length; i++)
        {
            // Rows past the total are hidden. For example, with 3 inbox items and 2 requests, rows
            // 0 to 2 show inbox items and rows 3 and 4 show requests 0 and 1.
            _mails[i].IsVisible = i < requestsCount;
            if (i < inboxCount)
            {
                _mails[i].InitInboxItem(MailService.ActualMail.Inbox[i]);
            }
            else if (i < requestsCount)
            {
                _mails[i].InitRequestItem(MailService.ActualMail.Requests[i - inboxCount]);
            }
        }
        _grid.Reposition();
    }

    private void Deactivate(bool deactivateAllInbox)
    {
        // Stays true only if every visible, still-active row is of the kind being deactivated.
        bool hideWindow = true;
        for (int i = 0; i < _mails.Length; i++)
        {
            PartMail mail = _mails[i];
            if (!mail.IsVisible) continue;
            if (mail.IsDeactive) continue;

            // Rows of the chosen kind are marked inactive. Any active row of the other kind keeps
            // the window open.
            if (mail.IsInboxItem == deactivateAllInbox) mail.IsDeactive = true;
            else hideWindow = false;
        }
        if(hideWindow) Manager.HideWidget<PopupMail>();
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Close":
                Manager.HideWidget<PopupMail>();
                break;
            case "SendAll":
                MailService.FlushAllRequests();
                Deactivate(false);
                break;
            case "AcceptAll":
                MailService.AcceptAllInboxItems();
                Deactivate(true);
                break;
        }
    }
}
