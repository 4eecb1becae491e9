/*
 * Shows the loaded product list in a table. The manager configures it once with the products. It
 * refreshes its cells each time it finishes showing and after each redeemed purchase, and clears
 * them once hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IapExtension
{
    public class ShopChargePopup : PopupBase
    {
        public UITableEx table;

        #region Monobehaviour Implementation

        void Start()
        {
            // Subscribed in Start and removed in OnDestroy. The null check covers the manager
            // being torn down first.
            Singleton<ShopChargeManager>.Instance.OnProductBoughtEvent += HandleOnProductBoughtEvent;
        }

        void OnDestroy()
        {
            if (Singleton<ShopChargeManager>.Instance != null)
            {
                Singleton<ShopChargeManager>.Instance.OnProductBoughtEvent -= HandleOnProductBoughtEvent;
            }
        }

        #endregion

        #region Configurator

        public void Configure(List<ShopChargeData> shopChargeDatas)
        {
            // A null or empty list leaves the table unconfigured.
            if (shopChargeDatas == null || shopChargeDatas.Count == 0)
            {
                return;
            }
            var tableData = new List<object>();
            foreach (var data in shopChargeDatas)
            {
                tableData.Add(data);
            }
            table.Configure(tableData);
        }

        #endregion

        #region UI Updater

        public void UpdateUI()
        {
            table.UpdateTable();
        }

        #endregion

        #region PopupBase Implementation

        protected override void OnPopupFinishedShowing()
        {
            UpdateUI();
            table.ResetScroll();
        }

        protected override void OnPopupFinishedHiding()
        {
            // Cells are cleared on hide and rebuilt by UpdateUI on the next show.
            table.ClearCells();
        }

        #endregion

        #region Event Handlers

        void HandleOnProductBoughtEvent()
        {
            UpdateUI();
        }
        #endregion
    }
}
