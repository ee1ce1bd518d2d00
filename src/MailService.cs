/*
 * Keeps the current Mail snapshot in static state and is the entry point for every mail action.
 * GetMail loads and caches a snapshot. The other actions send a request and, on success, edit the
 * cached snapshot and raise UpdateMailAction so listeners can refresh. Every action other than
 * GetMail returns silently until a snapshot exists. Life requests and presents record the target
 * ids locally right after sending, without waiting for the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MailService
{
    public const int MaximumLifesSends = 100;

    public const int MaximumLifesRequests = 200;
    
    /// <summary>
    /// Ten minutes, that is 600 seconds, after which MailIsOutOfDate reports true.
    /// </summary>
    public const float ActuialMailSeconds = 60 * 10;
    
    public const float RequestsMinDelay = 1f;

	public static event Action UpdateMailAction;
	
	private static Mail _actualMail;

	/// <summary>
	/// Holds default(DateTime) until the first successful load, so MailIsOutOfDate is true before
	/// any mail has arrived.
	/// </summary>
	private static DateTime _mailLoadTime;

	public static bool MailIsOutOfDate
	{
		get
		{
			// A snapshot loaded 601 seconds ago gives 601 > 600, so it is out of date. At exactly
			// 600 seconds it is still current.
			return (DateTime.Now - _mailLoadTime).TotalSeconds > ActuialMailSeconds;
		}
	}

	public static Mail ActualMail
    {
		get
		{
			return _actualMail;
		}
		set
		{
			_actualMail = value;
			// Every assignment raises UpdateMailAction, including assigning null or the same
			// object.
			SendUpdateMailAction();
		}
	}	
	
	public static bool IsMailAvailable
	{
		get
		{
			return _actualMail != null;
		}
	}

	private static bool _inUpdating;

	public static bool InUpdating
	{
		get
		{
			return _inUpdating;
		}
	}

	public static void GetMail(Action<Mail> callback = null)
	{
		// Set before the request and cleared by both the success and error callbacks. Nothing here
		// stops a second GetMail while it is set.
		_inUpdating = true;
		new GetMailRequest(mail =>
		{
			_inUpdating = false;
			_mailLoadTime = DateTime.Now;
			ActualMail = mail;
			if (callback != null)
			{
				callback(mail);
			}
		}, () => _inUpdating = false).Execute();
	}

	public static void RequestLife(IEnumerable<string> userIds, Action<string[]> callback, Action onError = null)
	{
        // Returns without calling any callback once 200 ids are recorded. The count is checked
        // before adding, so one call can go past the cap: 199 recorded plus 5 new ids gives 204.
        if (_actualMail == null || ActualMail.LifeRequestUsers.Count >= MaximumLifesRequests) 
		{
			return;
		}
		var request = new GetLifeRequest(userIds, callback, onError);
		request.Execute();

		// Ids are recorded as soon as the request is sent, whatever the server later replies.
		// userIds is enumerated again here after the request has used it.
		_actualMail.LifeRequestUsers.AddRange(userIds);
	}

	public static void PresentLife(IEnumerable<string> userIds, Action<string[]> callback, Action onError = null)
	{
        if (_actualMail == null || ActualMail.LifePresented.Count >= MaximumLifesSends)
            return;

		var request = new PresentLifeRequest(userIds, callback, onError);
		request.Execute();

		_actualMail.LifePresented.AddRange(userIds);
	}

    public static void AcceptInboxItem(MailInbox item)
    {
        if (_actualMail == null) return;
        // Passes no error callback, so a failed accept leaves the cached inbox unchanged and
        // raises no update.
        var request = new AcceptInboxItemRequest(item,
            acceptInfo =>
            {
                AcceptItemInternal(acceptInfo);
                // Removes by reference, so the item must be the instance taken from
                // ActualMail.Inbox.
                ActualMail.Inbox.Remove(item);
                SendUpdateMailAction();
            }, null);
        request.Execute();
    }

    public static void AcceptAllInboxItems()
    {
        if (_actualMail == null) return;
        var request = new AcceptAllInboxItemsRequest(
            acceptInfo =>
            {
                AcceptItemInternal(acceptInfo);
                // Clears the whole cached inbox after the server confirms. Entries are not removed
                // one by one.
                ActualMail.Inbox.Clear();
                SendUpdateMailAction();
            }, null);
        request.Execute();
    }

    public static void FlushAllRequests()
    {
        if (_actualMail == null) return;
        var request = new FlushAllRequestsRequest( () =>
        {
            ActualMail.Requests.Clear();
            SendUpdateMailAction();
        }, null);
        request.Execute();
    }

    public static void FlushRequest(MailRequest mailRequest)
    {
        if (_actualMail == null) return;
        var request = new FlushRequestItemRequest(
            mailRequest,
            () =>
            {
                // Removes by reference, so mailRequest must be the instance from
                // ActualMail.Requests.
                ActualMail.Requests.Remove(mailRequest);
                SendUpdateMailAction();
            }, null);
        request.Execute();
    }

    private static void AcceptItemInternal(AcceptedMailItemInfo acceptInfo)
    {
        // Adds the granted lives directly. Awards, when present, are applied one at a time through
        // AwardsService.
        PlayerLifes.Lifes += acceptInfo.LifeCount;
        if (acceptInfo.Awards != null)
        {
            acceptInfo.Awards.ForEach(award =>
            {
                AwardsService.ApplyAward(award, true);
            });
        }
    }

	private static void SendUpdateMailAction()
	{
		// Catches listener exceptions so they do not escape into the request's success callback
		// and are only logged. A throwing listener still stops the listeners after it in the
		// multicast list.
		try
		{
			if (UpdateMailAction != null)
			{
				UpdateMailAction();
			}
		}
		catch (Exception exception)
		{
            UnityEngine.Debug.Log(exception);
		}
    }
}
