/*
 * Maps one item of a DynamoDB table onto public fields, so the AWS SDK object persistence model
 * can load and save offers as typed objects.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_dynamic_offers")]
public class DynamicOfferDetails
{
    /// <summary>
    /// OfferId is the only key declared, so each item is looked up and written by this number
    /// alone.
    /// </summary>
    [DynamoDBHashKey]
    public int OfferId;

    [DynamoDBProperty]
    public int IsPaying;

    [DynamoDBProperty]
    public float Price;

    [DynamoDBProperty]
    public string Type;

    [DynamoDBProperty]
    public string Sku;

    /// <summary>
    /// The attributes give no names, so each field's own name is used as the stored attribute name,
    /// and renaming a field changes what is read or written.
    /// </summary>
    [DynamoDBProperty]
    public string Title;

    [DynamoDBProperty]
    public string Description;

    [DynamoDBProperty]
    public int DiscountValue;
    [DynamoDBProperty]
    public int Coins;
    [DynamoDBProperty]
    public int BundleCoins;
    [DynamoDBProperty]
    public int FreezeBlast;
    [DynamoDBProperty]
    public int GlacierMaker;
    [DynamoDBProperty]
    public int InfiniteLife;
    [DynamoDBProperty]
    public int PowerPopsicle;
    [DynamoDBProperty]
    public int RainbowPower;
    [DynamoDBProperty]
    public int RocketPop;
    [DynamoDBProperty]
    public int ScoopPower;
    [DynamoDBProperty]
    public int StripedSlushy;
    [DynamoDBProperty]
    public int SugarSurge;
    [DynamoDBProperty]
    public float Hours;
    [DynamoDBProperty]
    public string DynamoDBName;
    [DynamoDBProperty]
    public float CountdownHours;
    [DynamoDBProperty]
    public int CoinDiscountValue;
}
