/*
 * Models one mail snapshot from the server. Mail reads the "post" node into inbox entries, pending
 * requests and several lists of user ids. MailInbox and MailRequest are immutable entries that
 * keep the raw type number and expose it as MailItemType.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Mail
{
	public List<MailInbox> Inbox = new List<MailInbox>();

	public List<MailRequest> Requests = new List<MailRequest>();

	public List<string> LifeRequestUsers = new List<string>();

	public List<string> TicketRequestUsers = new List<string>();

	public List<string> Tickets = new List<string>();

	public List<string> LifePresented = new List<string>();

	public Mail() { }

	public Mail(object jsonObj)
	{
		Hashtable node = JsonUtils.ForceGetHashtable(jsonObj);
		// All mail content sits under "post". GetMailRequest only builds a Mail after checking
		// that this text is present in the reply.
		node = JsonUtils.ForceGetHashtable(node["post"]);
		// Inbox
		if (node.ContainsKey ("inbox")) 
		{
			ArrayList inboxList = node ["inbox"] as ArrayList;
			// Every inbox element must be a JSON object. "userId" and "time" are required and
			// "time" must be an int, while "itemType" and "itemId" fall back to 0.
			foreach (Hashtable inboxItem in inboxList)
			{
                int itemType = JsonUtils.TryParseInt(inboxItem, "itemType", 0);
                Inbox.Add(new MailInbox(itemType, inboxItem["userId"].ToString(), int.Parse(inboxItem["time"].ToString()), 
                          JsonUtils.TryParseInt(inboxItem, "itemId", 0)));
                          
			}
		}
        // sorting by item type, descending
        Inbox.Sort((a, b) => {
            // Negating CompareTo reverses the order, so types 1, 3, 2 become 3, 2, 1. List.Sort is
            // not stable, so entries with the same type may change their relative order.
            return -a.ItemType.CompareTo(b.ItemType);
        });
        
		// requests
		if (node.ContainsKey ("requests")) 
		{
			foreach (object req in node ["requests"] as ArrayList) 
			{
                // Unlike inbox entries, request elements go through ForceGetHashtable. Only userId
                // and time are required; itemType defaults to 0.
                Hashtable request = JsonUtils.ForceGetHashtable(req);                                
                int itemType = JsonUtils.TryParseInt(request, "itemType", 0);
                Requests.Add(new MailRequest(request["userId"].ToString(), int.Parse(request["time"].ToString()), itemType));
			}
		}

        // Each of these lists stays empty when its key is missing from "post".
        JsonUtils.ParseStringArray(node, "lifeRequestUsers", LifeRequestUsers);

        JsonUtils.ParseStringArray(node, "ticketRequestUsers", TicketRequestUsers);

        JsonUtils.ParseStringArray(node, "tickets", Tickets);

        JsonUtils.ParseStringArray(node, "lifePresented", LifePresented);
	}
}

public class MailInbox
{
    /// <summary>
    /// The raw type number. The request builders post this int directly.
    /// </summary>
    public readonly int _itemType;
    
    public readonly string UserId;
	
	public readonly int RequestTime;
	
	public readonly int ItemId;

	public MailInbox(int itemType, string userId, int requestTime, int itemId) 
	{
        _itemType = itemType;
		UserId = userId;
		RequestTime = requestTime;
		ItemId = itemId;
	}

    public MailItemType ItemType
    {
        get
        {
            // The cast does not check that the number is a defined MailItemType member.
            return (MailItemType)_itemType;
        }
    }
}

public class MailRequest
{
	public readonly string UserId;
	
	public readonly int RequestTime;
	
    public readonly int _itemType;

	public MailRequest(string userId, int requestTime, int itemType) 
	{
		UserId = userId;
		RequestTime = requestTime;
        _itemType = itemType;
	}

    public MailItemType ItemType
    {
        get
        {
            return (MailItemType)_itemType;
        }
    }
}
