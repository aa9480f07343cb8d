/*
 * Serializable shapes for a receipt's payload string and for a Google Play payload's JSON and
 * signature.
 */
using System;

[Serializable]
public class PurchaseReceipt
{
    public string Payload;
}

[Serializable]
public class PayloadGooglePlay
{
    public string json;
    public string signature;
}
