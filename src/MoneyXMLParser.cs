/*
 * Reads the game's money settings from XML into a MoneyMeta, walking the document once with
 * XmlReader. A bonus_money element sets the per-star win rewards and the end-bonus reward, and
 * each payment element adds one in-app entry. A purchase element opens a PriceMeta, its nested
 * cost elements add count-to-price pairs to it, and the purchase is stored under its id when its
 * end tag is reached. The path overload loads the XML text from a Resources TextAsset.
 */
using System.IO;
using System.Xml;
using UnityEngine;

public static class MoneyXMLParser
{
    public static MoneyMeta ReadMetaFile(string filePath)
    {
        return ReadMetaFile(new StringReader((Resources.Load(filePath) as TextAsset).text));
    }

    public static MoneyMeta ReadMetaFile(TextReader stream)
    {
        var meta = new MoneyMeta();
        PriceMeta purchaseMeta = null;
        string purchaseId = null;

        using (var reader = XmlReader.Create(stream))
        {
            while (reader.Read())
            {
                // IsStartElement is true only for opening tags; closing tags reach the else
                // branch, where only purchase is acted on.
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "bonus_money":
                            meta.BaseWinLevelMoney1Star = XmlParserUtils.GetInt(reader, "base_win_level_money_1_star");
                            meta.BaseWinLevelMoney2Star = XmlParserUtils.GetInt(reader, "base_win_level_money_2_star");
                            meta.BaseWinLevelMoney3Star = XmlParserUtils.GetInt(reader, "base_win_level_money_3_star");
                            meta.WinMoneyForEachEndBonus = XmlParserUtils.GetInt(reader, "money_for_each_end_bonus");
                            break;

                        case "payment":
                            meta.Payments.Add(new InappMeta(
                                    reader["id"],
                                    reader["type"],
                                    XmlParserUtils.GetInt(reader, "count"),
                                    XmlParserUtils.GetInt(reader, "bonus")
                                    ));
                            break;

                        case "purchase":
                            // Starts a purchase that cost elements fill until its end tag; it is
                            // not stored yet.
                            purchaseMeta = new PriceMeta(reader["type"]);
                            purchaseId = reader["id"];
                            break;

                        case "cost":
                            // A cost element must appear inside a purchase element, because it
                            // adds to the purchase opened most recently.
                            purchaseMeta.ItemsPrices.Add(int.Parse(reader["count"]), int.Parse(reader["price"]));
                            break;
                    }
                }
                else 
                {
                    switch (reader.Name)
                    {
                        case "purchase":
                            // Stored only on the end tag, then the state is reset. A self-closing
                            // purchase element produces no end tag in XmlReader, so it is never
                            // stored.
                            meta.Purchases.Add(purchaseId, purchaseMeta);
                            purchaseId = null;
                            purchaseMeta = null;
                            break;
                    }
                }
            }
            reader.Close();
        }
        return meta;
    }
}
