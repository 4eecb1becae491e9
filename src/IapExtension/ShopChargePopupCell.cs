/*
 * Renders one product in the shop table. Configure fills the labels and icon from a ShopChargeData
 * record and shows the days left for themes. For one-time products it toggles the sale, once-only
 * and sold-out labels and the buy button from BuyCount. A click passes the stored record to
 * BuyProduct.
 */
using System;
using UnityEngine;

namespace IapExtension
{
    public class ShopChargePopupCell : UITableCellEx
    {
        public UILabel nameLabel;
        public UILabel descLabel;
        public UILabel costLabel;
        public UILabel amountLabel;
        public UILabel onlyOnceLabel;
        public UILabel bigSaleLabel;
        public UILabel soldOutLabel;
        public UILabel timeLeftLabel;
        public UITexture iconTexture;
        public UIButton cellButton;

        ShopChargeData _data;

        #region Monobehaviour Implementation

        void Start()
        {
        }

        void Update()
        {
        }

        #endregion

        #region UITableCell Overrides

        public override void Configure(object theData)
        {
            var data = (ShopChargeData)theData;
            _data = data;

            if (nameLabel != null)
            {
                nameLabel.text = data.ProductName;
            }

            if (descLabel != null)
            {
            }

            if (costLabel != null)
            {
                costLabel.text = ShopChargeManager.GetRmbString(data.ProductCost);
            }

            if (amountLabel != null)
            {
            }

            if (iconTexture != null && !string.IsNullOrEmpty(data.ProductIcon))
            {
                // Loads the icon from Resources by the name that ProcessShopChargeDatas assigned.
                iconTexture.mainTexture = Resources.Load<Texture2D>(Constants.PATH_PRODUCT_ICON + data.ProductIcon);
            }

            if (timeLeftLabel != null)
            {
                if (data.ProductType == ProductType.Theme)
                {
                    var expireDate = Singleton<ShopChargeManager>.Instance.GetExpireDateForTheme(data.Tag);
                    var timespan = expireDate - DateTime.Now;
                    // Any remaining time counts as at least one day, rounded up to whole days.
                    // Example: 2 days 3 hours left shows 3, and 5 hours shows 1. An expired theme,
                    // or one with no stored expiry, hides the label.
                    var time = timespan.Ticks > 0 ? (timespan.Days + 1) : 0;
                    if (time > 0)
                    {
                        NGUITools.SetActive(timeLeftLabel.gameObject, true);
                        timeLeftLabel.text = string.Format("剩余{0}天", time);
                    }
                    else
                    {
                        NGUITools.SetActive(timeLeftLabel.gameObject, false);
                    }
                }
                else
                {
                    NGUITools.SetActive(timeLeftLabel.gameObject, false);
                }
            }

            // Repeatable products always keep the button enabled and the badges hidden.
            if (_data.IsRepeated)
            {
                if (bigSaleLabel != null)
                {
                    NGUITools.SetActive(bigSaleLabel.gameObject, false);
                }

                if (onlyOnceLabel != null)
                {
                    NGUITools.SetActive(onlyOnceLabel.gameObject, false);
                }

                if (soldOutLabel != null)
                {
                    NGUITools.SetActive(soldOutLabel.gameObject, false);
                }

                if (cellButton != null)
                {
                    cellButton.enabled = true;
                }
            }
            else
            {
                // A one-time product is on sale only while never bought. After a purchase the
                // sold-out label shows and the button is disabled.
                var saleStatus = _data.BuyCount == 0;

                if (bigSaleLabel != null)
                {
                    NGUITools.SetActive(bigSaleLabel.gameObject, saleStatus);
                }

                if (onlyOnceLabel != null)
                {
                    NGUITools.SetActive(onlyOnceLabel.gameObject, saleStatus);
                }

                if (soldOutLabel != null)
                {
                    NGUITools.SetActive(soldOutLabel.gameObject, !saleStatus);
                }

                if (cellButton != null)
                {
                    cellButton.enabled = saleStatus;
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only starts the order. The cell refreshes when the manager reports the redeemed
        /// purchase.
        /// </summary>
        public void CellButtonClick()
        {
            Singleton<ShopChargeManager>.Instance.BuyProduct(_data);
        }

        #endregion
    }
}
