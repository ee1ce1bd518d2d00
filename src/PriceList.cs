using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

/// <summary>
/// Store products of the game: the coin packs of MoneySet, the two life packs and the start offer.
/// A coin pack's package must match its payment id in Xml/MoneyMobile.
/// </summary>
public static class PriceList
{
    public class ProductInfo
    {
        public readonly string Package;
        public readonly ProductType Type;

        public ProductInfo(string package, ProductType type)
        {
            Package = package;
            Type = type;
        }
    }

    private const string PackagePrefix = "com.zenverex.runes.";

    public static ProductInfo GetMoneyInfo(MoneySet set)
    {
        return new ProductInfo(PackagePrefix + set, ProductType.Consumable);
    }

    public static MoneySet GetMoneySet(string productId)
    {
        return (MoneySet) Enum.Parse(typeof(MoneySet), productId.Substring(PackagePrefix.Length));
    }

    public static IEnumerable<ProductInfo> GetAllProducts()
    {
        return Enum.GetValues(typeof(MoneySet)).Cast<MoneySet>().Select(GetMoneyInfo).Concat(new[]
        {
            new ProductInfo(MoneyService.BonusLifesInappId, ProductType.Consumable),
            new ProductInfo(MoneyService.InfinityLifesInappId, ProductType.NonConsumable),
            new ProductInfo(AppModel.StartOffer.GetOfferPackage(), ProductType.NonConsumable)
        });
    }
}
