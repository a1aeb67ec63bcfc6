// Stand-in for the iOS store plugin's product template (plugin not in the repo): only the members the game calls.

/// <summary>
/// A store product as the plugin reports it; Model.ProductInfo extends it.
/// </summary>
public partial class IOSProductTemplate
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public float Price { get; set; }
    public string LocalizedPrice { get; set; }
    public string CurrencyCode { get; set; }
    public string CurrencySymbol { get; set; }
    public bool IsAvaliable { get; set; }
    public bool IsOpen { get; set; }
    public int PriceTier { get; set; }
    public string ProductType { get; set; }
    public UnityEngine.Texture2D Texture { get; set; }
}
