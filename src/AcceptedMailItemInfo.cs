/*
 * Holds what the server grants when inbox entries are accepted: a number of lives and an optional
 * list of awards, both read from the decoded reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AcceptedMailItemInfo
{
	public int LifeCount;
	
	public List<AwardMeta> Awards;

	public AcceptedMailItemInfo() { }

	public AcceptedMailItemInfo(object jsonObj)
	{                                                                  
		Hashtable node = JsonUtils.ForceGetHashtable(jsonObj);
		LifeCount = JsonUtils.TryParseInt(node, "lifeCount", 0);

		// Awards stays null when the reply has no "award" node, so callers must check for null
		// before iterating.
		if (node.ContainsKey("award"))
		{
            Hashtable awardNode = JsonUtils.ForceGetHashtable(node["award"]);
            Awards = AwardMeta.ParseFromJson(awardNode);
		}
	}	
}
