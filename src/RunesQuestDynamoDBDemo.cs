/*
 * Keeps a debug panel alive across scene loads and draws a column of IMGUI buttons on every GUI
 * pass. The buttons restore or send user items through SyncGameDynamoDBService, start store
 * purchases through MonetizationHelper, and run a friend-progress query. Each successful purchase
 * disables ads, grants the matching lives, then sends the user items so the stored record picks up
 * the change. PrintItem formats a DynamoDB attribute map into one log entry.
 */
using UnityEngine;
using Amazon.DynamoDBv2.Model;
using System.Collections.Generic;

public class RunesQuestDynamoDBDemo : MonoBehaviour
{
    /// <summary>
    /// Counts buttons drawn in the current pass, so each one gets its own row; OnGUI resets it
    /// first.
    /// </summary>
    private float _currentButtonIndex = 0;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

     /// <summary>
     /// With Screen.height 800, buttonHeight is 20, so button 0 sits at y=10 and button 1 at y=40,
     /// each 60 wide and 24 high; rows step by 1.5 heights.
     /// </summary>
     bool NextButton(string text)
    {
        float buttonHeight = Screen.height/40f;
        float xPos = 200;
        float yPos = buttonHeight * (0.5f + 1.5f * _currentButtonIndex);
        float width = 3*buttonHeight;
        float height = buttonHeight*1.2f;

        _currentButtonIndex ++;

        return GUI.Button(new Rect(xPos, yPos, width, height), text);
    }

    void OnGUI()
    {
        // Unity calls OnGUI several times per frame, and without this reset the buttons would
        // drift down on each call.
        _currentButtonIndex = 0;

        if(NextButton("Get items"))
        {
			SyncGameDynamoDBService.Instance.RestorePlayerItems(b=> Debug.Log("Restore = " + b));
        }

        if(NextButton("Send items"))
        {
			SyncGameDynamoDBService.Instance.SendUserItems();
        }
	
        if(NextButton("Buy +2 lifes"))
        {
			MonetizationHelper.PurchaseItemWithPreloader("com.zenverex.runes.bonus_life", OnPurchaseComplete);
        }
        
        if(NextButton("Buy infinity lifes"))
        {
			MonetizationHelper.PurchaseItemWithPreloader("com.zenverex.runes.infinite_lives", OnPurchaseComplete);
        }

        if(NextButton("Query 2"))
        {
			GameDynamoDBProvider.Instance.GetFriendProgress("10",-1, book=>{}, s=>{});
        }
    }

	/// <summary>
	/// A failed purchase changes nothing. An unknown productId still disables ads and sends items,
	/// because only the lives handling sits inside the switch.
	/// </summary>
	private void OnPurchaseComplete(bool status, string productId)
	{
		if (!status)
		{
			return;
		}

		AdManager.DisableAd();

		switch (productId)
		{
			case "com.zenverex.runes.bonus_life":
				PlayerLifes.AppendExtraLifes(2);
				// The extra lives are added first, then current lives are refilled to LifesMax.
				PlayerLifes.RestoreLifes(PlayerLifes.LifesMax);
				break;
                
			case "com.zenverex.runes.infinite_lives":
                // infinite life points
                PlayerLifes.SetInfiniteLifes();
                break;
		}

		SyncGameDynamoDBService.Instance.SendUserItems();
	}

    /// <summary>
    /// Only S, N, SS and NS values are printed; an attribute of any other type shows just its name.
    /// </summary>
    private void PrintItem(Dictionary<string, AttributeValue> attributeList)
    {
        string printResult = "";

        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            string attributeName = kvp.Key;
            AttributeValue value = kvp.Value;
            printResult +=
                "\n" + attributeName + " " +
                (value.S == null ? "" : "S=[" + value.S + "]") +
                (value.N == null ? "" : "N=[" + value.N + "]") +
                (value.SS == null ? "" : "SS=[" + string.Join(",", value.SS.ToArray()) + "]") +
                (value.NS == null ? "" : "NS=[" + string.Join(",", value.NS.ToArray()) + "]")
                ;
        }

        Debug.Log(printResult);
    }
}
