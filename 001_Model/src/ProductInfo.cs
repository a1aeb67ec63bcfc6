/*
 * Extends the iOS product template with a goodsId and can build a ProductInfo from any template
 * instance.
 */
using System;

namespace Model
{
    /// <summary>
    /// 苹果商店物品封装类
    /// 【Product Type】：
    ///     消耗型：Consumable
    ///     非消耗型：NonConsumable
    ///     订阅他类型：Subscription
    /// </summary>
    [Serializable]
    public class ProductInfo : IOSProductTemplate
    {
        /// <summary>
        /// 物品Id
        /// </summary>
	    public int goodsId;

        /// <summary>
        /// 从服务器返回，转换成自身类型物品
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        public static ProductInfo Copy(IOSProductTemplate template)
        {
            // Copies each listed template member into a new ProductInfo; goodsId is not among
            // them, so it stays 0 until the caller sets it.
            return new ProductInfo()
            {
                CurrencyCode = template.CurrencyCode,
                CurrencySymbol = template.CurrencySymbol,
                Description = template.Description,
                DisplayName = template.DisplayName,
                Id = template.Id,
                IsAvaliable = template.IsAvaliable,
                IsOpen = template.IsOpen,
                LocalizedPrice = template.LocalizedPrice,
                Price = template.Price,
                PriceTier = template.PriceTier,
                ProductType = template.ProductType,
                Texture = template.Texture,
            };
        }
    }
}
