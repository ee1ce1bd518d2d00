/*
 * Empty marker event; subscribers react to its type alone.
 */
using UnityEngine;

public class BuyOfferEvent : IEvent
{
}
