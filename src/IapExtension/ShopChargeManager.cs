/*
 * Runs the in-app purchase layer for a game. At Awake it loads a config sheet and a product sheet
 * from Resources. It keeps the gem balance, selected theme, theme expiry dates, per-product buy
 * counts and a free-reward timestamp as encrypted PlayerPrefs strings, and raises events when they
 * change. Gameplay spends gems through PlayOnce and earns them through UpdateScore, while a
 * self-rescheduling timer grants an hourly reward. Purchases go out to the billing singleton by
 * pay code; a successful callback redeems the matching product record, bumps its buy count and
 * notifies subscribers.
 */
using Octopus.Android.MMarket;
using Octopus.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IapExtension
{
    /// <summary>
    /// Shared state lives in static fields. The Awake order matters because the config properties
    /// read _gameConfig, which stays null if the config sheet failed to load.
    /// </summary>
    public class ShopChargeManager: Singleton<ShopChargeManager>
    {
        #region API

        /// <summary>
        /// Each forwards to the first data row of the config sheet and throws
        /// NullReferenceException if LoadGameConfig did not set _gameConfig.
        /// </summary>
        public int StartingGem { get { return _gameConfig.StartingGem; } }
        public int GemsPerRound { get { return _gameConfig.GemsPerRound; } }
        public int ScoresForBonus { get { return _gameConfig.ScoresForBonus; } }
        public int GemsPerBonus { get { return _gameConfig.GemsPerBonus; } }
        public int ThemeProlongDays { get { return _gameConfig.ThemeProlongDays; } }

        /// <summary>
        /// Raised through the wrapper methods near the end, which log handler exceptions instead of
        /// rethrowing. The gem event passes the new balance and the change, with 0 as the change
        /// when the balance is set outright.
        /// </summary>
        public event OnGemChangedCallback OnGemChangedEvent;
        public event OnThemeChangedCallback OnThemeChangedEvent;
        public event OnInsufficientGemCallback OnInsufficientGemEvent;
        public event OnProductBoughtCallback OnProductBoughtEvent;

        public delegate void OnGemChangedCallback(int val, int inc);
        public delegate void OnThemeChangedCallback(string themeName);
        public delegate void OnInsufficientGemCallback();
        public delegate void OnProductBoughtCallback();

        #endregion

        #region Consts

        const int GAMECONFIG_HEADER_ROW = 0;
        const int GAMECONFIG_DATA_COL_START = 0;
        const int GAMECONFIG_DATA_ROW_START = 1;

        const int IAPDATA_HEADER_ROW = 0;
        const int IAPDATA_DATA_COL_START = 0;
        const int IAPDATA_DATA_ROW_START = 1;

        /// <summary>
        /// A product name ending in any of these four suffixes is a gem pack whose leading text is
        /// the integer amount. A name starting with the theme prefix is a theme.
        /// </summary>
        const string PRODUCTNAME_SUFFIX_GEM = "个宝石";
        const string PRODUCTNAME_SUFFIX_GEM2 = "颗钻石";
        const string PRODUCTNAME_SUFFIX_GEM3 = "个钻石";
        const string PRODUCTNAME_SUFFIX_GEM4 = "颗宝石";
        const string PRODUCTNAME_PREFIX_THEME = "主题";

        /// <summary>
        /// Icon resource names under the product icon path. Gem packs spread over
        /// PRODUCTICON_COUNT_GEM icons, and themes are numbered from 1 in sorted order.
        /// </summary>
        const string PRODUCTICON_GEM = "gem{0}";
        const string PRODUCTICON_THEME = "theme{0}";

        const string THEMEID = "theme{0}";

        const int PRODUCTICON_COUNT_GEM = 6;

        /// <summary>
        /// PlayerPrefs keys. The formatted ones take a theme tag or a product Index, so each theme
        /// and product gets its own entry.
        /// </summary>
        const string KEY_GEM = "IAP_EXT_GEM";
        const string KEY_THEME = "IAP_EXT_THEME";
        const string KEY_THEME_EXPIREDATE = "IAP_EXT_THEME_EXPIREDATE_{0}";
        const string KEY_REWARD_TIMESTAMP = "IAP_EXT_REWARD_TIEMSTAMP";
        const string KEY_BUYCOUNT = "IAP_EXT_BUYCOUNT_{0}";

        /// <summary>
        /// A reward of REWARD_GEM is due once more than REWARD_PERIOD_MINUTES have passed since the
        /// stored timestamp, and this is checked every REWARD_UPDATE_INTERVAL seconds.
        /// </summary>
        const int REWARD_GEM = 50;
        const int REWARD_PERIOD_MINUTES = 60;
        const float REWARD_UPDATE_INTERVAL = 10f;

        #endregion

        #region Members

        /// <summary>
        /// Unity's overloaded null check makes a destroyed popup read as null, so the getters in
        /// Utils fetch a fresh one in that case.
        /// </summary>
        static ShopChargePopup _shopChargePopup;
        static ExitPopup _exitPopup;
        static MessagePopup _messagePopup;
        static List<ShopChargeData> _shopChargeDatas;
        static GameConfig _gameConfig;
        static string _aboutText;

        /// <summary>
        /// Serializes read-modify-write of the stored values. Monitor locks are re-entrant, so
        /// GetGem can call SetGem while holding it.
        /// </summary>
        static readonly object _updateProductLock = new object();
        
        #endregion

        #region Monobehaviour Implementation

        void Awake()
        {
            // Subscribed before any order can be placed, so every billing result reaches
            // HandleOnBillingFinishEvent.
            Octopus.Common.OctopusSingleton<MMarketAndroid>.Instance.OnBillingFinishEvent += HandleOnBillingFinishEvent;

            LoadGameConfig();
            LoadIapData();

            // Seeds the stored balance with StartingGem on first run, so AddGem, which reads
            // KEY_GEM without seeding, finds a value. This needs the config loaded first.
            GetGem();

            // Starts the reward loop, which keeps itself going through Invoke.
            UpdateReward();
        }

        void Start()
        {
        }
        
        void Update()
        {
            // In Unity the Android back button also reports Escape, so back opens the exit
            // confirmation; only TrueExitGame quits.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                ExitGame();
            }
        }

        void OnDestroy()
        {
        }
        
        #endregion

        #region String Formatting

        /// <summary>
        /// Always two decimals. Example: 6 gives the yuan sign followed by 6.00.
        /// </summary>
        public static string GetRmbString(float rmb)
        {
            return "￥" + string.Format("{0:0.00}", rmb);
        }

        /// <summary>
        /// Prints units from the largest non-zero one down, and once a unit is printed every
        /// smaller one follows even when zero; seconds always appear. Example: 1 day 5 s prints
        /// days, 0 hours, 0 minutes and 5 seconds, while 2 min 7 s prints only minutes and seconds.
        /// </summary>
        public static string GetTimeSpanString(TimeSpan timespan)
        {
            var sb = new System.Text.StringBuilder();

            var printed = false;
            if (timespan.Days > 0)
            {
                printed = true;
                sb.Append(timespan.Days).Append("天");
            }
            if (printed || timespan.Hours > 0)
            {
                printed = true;
                sb.Append(timespan.Hours).Append("小时");
            }
            if (printed || timespan.Minutes > 0)
            {
                printed = true;
                sb.Append(timespan.Minutes).Append("分");
            }
            sb.Append(timespan.Seconds).Append("秒");
            return sb.ToString();
        }

        #endregion

        #region UI Entry

        public void About()
        {
            ShowAbout();
        }

        public void ExitGame()
        {
            ShowExitPopup();
        }

        #endregion

        #region In Game Support

        /// <summary>
        /// Charges GemsPerRound if the balance covers it. Otherwise the balance is left untouched,
        /// the time until the next free reward is shown and OnInsufficientGemEvent is raised.
        /// </summary>
        public bool PlayOnce()
        {
            if (GetGem() >= GemsPerRound)
            {
                AddGem(-GemsPerRound);
                return true;
            }
            else
            {
                NotifyRemainingTime();
                OnInsufficientGem();
                return false;
            }
        }

        /// <summary>
        /// Pays GemsPerBonus when score+1 reaches a new multiple of ScoresForBonus, which must be
        /// positive for the integer division. Example with 100: score 99 gives next 100, and
        /// 100/100=1 &gt; 99/100=0, so it pays; score 150 gives 151/100=1 vs 1, so it does not.
        /// </summary>
        public void UpdateScore(int score)
        {
            var scoresForBonus = _gameConfig.ScoresForBonus;
            var next = score + 1;
            if (next / scoresForBonus > score / scoresForBonus)
            {
                AddGem(_gameConfig.GemsPerBonus);
            }
        }

        #endregion

        #region Free Reward

        /// <summary>
        /// Re-invokes itself by name every REWARD_UPDATE_INTERVAL seconds. The first run only
        /// stores the current time, so the first reward comes a full period later. When more than
        /// REWARD_PERIOD_MINUTES have passed it adds REWARD_GEM and restarts the period from now,
        /// so missed periods are not summed: after three hours away, one reward is paid.
        /// </summary>
        public void UpdateReward()
        {
            Debug.Log("ShopChargeManager: UpdateReward");

            var encryptedTime = PlayerPrefs.GetString(KEY_REWARD_TIMESTAMP, String.Empty);
            if (string.IsNullOrEmpty(encryptedTime))
            {
                var encryptedValue = new EncryptedData<DateTime>(DateTime.Now);
                PlayerPrefs.SetString(KEY_REWARD_TIMESTAMP, encryptedValue.EncryptedValue);
                Invoke("UpdateReward", REWARD_UPDATE_INTERVAL);
                return;
            }

            var encryptedData = new EncryptedData<DateTime>(encryptedTime, false);
            var time = encryptedData.Value;
            if ((DateTime.Now - time).TotalMinutes > REWARD_PERIOD_MINUTES)
            {
                Debug.Log("ShopChargeManager: Time is due. Applying reward...");

                AddGem(REWARD_GEM);

                var newTimestamp = new EncryptedData<DateTime>(DateTime.Now);
                PlayerPrefs.SetString(KEY_REWARD_TIMESTAMP, newTimestamp.EncryptedValue);
            }

            Invoke("UpdateReward", REWARD_UPDATE_INTERVAL);
        }

        /// <summary>
        /// Negative once the reward is overdue. Relies on the timestamp that UpdateReward writes on
        /// its first call in Awake.
        /// </summary>
        TimeSpan GetRewardRemainingTime()
        {
            var encryptedTime = PlayerPrefs.GetString(KEY_REWARD_TIMESTAMP, String.Empty);
            var encryptedData = new EncryptedData<DateTime>(encryptedTime, false);
            var time = encryptedData.Value;
            return TimeSpan.FromMinutes(REWARD_PERIOD_MINUTES) - (DateTime.Now - time);
        }

        #endregion

        #region Shop Charge Popup

        public void ShowShopChargePopup()
        {
            var popup = GetShopChargePopup();
            // Only activates a hidden popup, so repeated calls do not restart the show.
            if (!NGUITools.GetActive(popup.gameObject))
            {
                NGUITools.SetActive(popup.gameObject, true, false);
            }
        }

        public void HideShopChargePopup()
        {
            var popup = GetShopChargePopup();
            if (NGUITools.GetActive(popup.gameObject))
            {
                _shopChargePopup.Hide();
            }
        }

        #endregion

        #region Setup

        public void SetAboutText(string aboutText)
        {
            _aboutText = aboutText;
        }

        #endregion

        #region About Popup

        public void ShowAbout()
        {
            // Shows whatever SetAboutText stored; before that call the text is null.
            ShowMessagePopup(_aboutText);
        }

        #endregion

        #region Exit Popup

        public void ShowExitPopup()
        {
            var popup = GetExitPopup();
            if (!NGUITools.GetActive(popup.gameObject))
            {
                NGUITools.SetActive(popup.gameObject, true, false);
            }
        }

        public void HideExitPopup()
        {
            var popup = GetExitPopup();
            if (NGUITools.GetActive(popup.gameObject))
            {
                popup.Hide();
            }
        }

        #endregion

        #region Message Popup

        public void NotifyRemainingTime()
        {
            var expiration = GetRewardRemainingTime();
            string expirationString;
            // Within one polling interval the reward may already be due on the next check, so a
            // fixed "under N seconds" text replaces the exact time. This also covers negative
            // remaining time.
            if (expiration.TotalSeconds > REWARD_UPDATE_INTERVAL)
            {
                expirationString = GetTimeSpanString(expiration);
            }
            else
            {
                expirationString = string.Format("不到{0}秒", REWARD_UPDATE_INTERVAL);
            }

            // Combines the insufficient-gems prompt, the hourly reward hint and the countdown
            // string.
            var text = string.Format("宝石不足请充值\n\n每小时还有宝石奖励哦!\n\n距离下次奖励还有:\n\n{0}", expirationString);
            ShowMessagePopup(text);
        }

        public void ShowMessagePopup(string text)
        {
            var popup = GetMessagePopup();
            // An open popup is deactivated first, so activating it again shows the new text from a
            // fresh start.
            if (NGUITools.GetActive(popup.gameObject))
            {
                NGUITools.SetActive(popup.gameObject, false);
            }
            popup.Configure(text);
            NGUITools.SetActive(popup.gameObject, true, false);
        }

        public void HideMessagePopup()
        {
            var popup = GetMessagePopup();
            if (NGUITools.GetActive(popup.gameObject))
            {
                popup.Hide();
            }
        }

        #endregion

        #region Product Buy and Consume

        public void BuyProduct(ShopChargeData data)
        {
            // Only places the order. Gems or themes are granted later in
            // HandleOnBillingFinishEvent when the billing result arrives.
            Octopus.Common.OctopusSingleton<MMarketAndroid>.Instance.Order(data.PayCode);
        }

        #endregion

        #region Gem

        /// <summary>
        /// Decrypts the stored balance. On first run it writes StartingGem through SetGem, which
        /// also raises OnGemChangedEvent, then rereads the key.
        /// </summary>
        public int GetGem()
        {
            lock (_updateProductLock)
            {
                var encryptedValue = PlayerPrefs.GetString(KEY_GEM, string.Empty);
                if (string.IsNullOrEmpty(encryptedValue))
                {
                    SetGem(StartingGem);
                    encryptedValue = PlayerPrefs.GetString(KEY_GEM, string.Empty);
                }

                var encryptedData = new EncryptedData<int>(encryptedValue, false);
                return encryptedData.Value;
            }
        }

        public void SetGem(int amount)
        {
            lock (_updateProductLock)
            {
                var encryptedData = new EncryptedData<int>();
                encryptedData.Value = amount;
                PlayerPrefs.SetString(KEY_GEM, encryptedData.EncryptedValue);
                OnGemChanged(amount, 0);
            }
        }

        /// <summary>
        /// Negative amounts spend gems and no floor is applied, so callers such as PlayOnce check
        /// the balance first. Returns the new balance and raises OnGemChangedEvent with it and the
        /// change.
        /// </summary>
        public int AddGem(int amount)
        {
            lock (_updateProductLock)
            {
                var encryptedValue = PlayerPrefs.GetString(KEY_GEM);
                var encryptedData = new EncryptedData<int>(encryptedValue, false);
                var newValue = encryptedData.Value + amount;
                encryptedData.Value = newValue;
                PlayerPrefs.SetString(KEY_GEM, encryptedData.EncryptedValue);
                OnGemChanged(newValue, amount);
                return newValue;
            }
        }

        #endregion

        #region Theme

        public string GetThemeName()
        {
            lock (_updateProductLock)
            {
                var encryptedValue = PlayerPrefs.GetString(KEY_THEME);
                var encryptedData = new EncryptedData<string>(encryptedValue, false);
                encryptedData.EncryptedValue = PlayerPrefs.GetString(KEY_THEME);
                return encryptedData.Value;
            }
        }

        /// <summary>
        /// Stores the selected theme tag and raises OnThemeChangedEvent with it.
        /// </summary>
        public void SetThemeName(string themeName)
        {
            lock (_updateProductLock)
            {
                var encryptedData = new EncryptedData<string>();
                encryptedData.Value = themeName;
                PlayerPrefs.SetString(KEY_THEME, encryptedData.EncryptedValue);
                OnThemeChanged(themeName);
            }
        }

        /// <summary>
        /// Extends from the current expiry if it is still in the future, otherwise from now.
        /// Example with ThemeProlongDays 30: a theme expiring in 5 days then ends in 35 days, and
        /// an expired one ends 30 days from now.
        /// </summary>
        public void ProlongThemeExpireDate(string themeName)
        {
            var expireDate = GetExpireDateForTheme(themeName);
            if (DateTime.Now > expireDate)
            {
                expireDate = DateTime.Now;
            }
            expireDate = expireDate.AddDays(ThemeProlongDays);
            SetThemeExpireDate(themeName, expireDate);
        }

        /// <summary>
        /// Dates are stored as encrypted DateTime.ToString text and read back with DateTime.Parse.
        /// A missing or empty value is reported as now, which callers treat as already expired.
        /// </summary>
        public DateTime GetExpireDateForTheme(string themeName)
        {
            lock (_updateProductLock)
            {
                var key = string.Format(KEY_THEME_EXPIREDATE, themeName);
                var encryptedValue = PlayerPrefs.GetString(key);
                var encryptedData = new EncryptedData<string>(encryptedValue, false);
                var dateTimeString = encryptedData.Value;
                if (string.IsNullOrEmpty(dateTimeString))
                {
                    dateTimeString = null;
                    return DateTime.Now;
                }
                else
                {
                    var dateTime = DateTime.Parse(dateTimeString);
                    return dateTime;
                }
            }
        }

        /// <summary>
        /// Raises OnThemeChangedEvent for the theme even though only its expiry changed.
        /// </summary>
        public void SetThemeExpireDate(string themeName, DateTime expireDate)
        {
            lock (_updateProductLock)
            {
                var key = string.Format(KEY_THEME_EXPIREDATE, themeName);
                var encryptedData = new EncryptedData<string>(expireDate.ToString());
                PlayerPrefs.SetString(key, encryptedData.EncryptedValue);
                OnThemeChanged(themeName);
            }
        }

        #endregion

        #region Exit Game

        public void TrueExitGame()
        {
            Debug.LogWarning("*******TrueExitGame*******");
            Application.Quit();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The header row maps the sheet's column headings to GameConfig properties, and only the
        /// first data row is used. A missing asset, empty text or parse exception is logged and
        /// leaves _gameConfig unset.
        /// </summary>
        void LoadGameConfig()
        {
            var gameConfigData = Resources.Load<TextAsset>(Constants.PATH_GAMECONFIG);
            if (gameConfigData == null)
            {
                Debug.LogWarning("Could not load IAP data.");
                return;
            }
            if (string.IsNullOrEmpty(gameConfigData.text))
            {
                Debug.LogWarning("IAP data invalid.");
                return;
            }

            try
            {
                var headingOverrides = new Dictionary<string, string>
                {
                    { "初始二级货币数量", "StartingGem" },
                    { "每局消耗二级货币数量", "GemsPerRound" },
                    { "每得多少分获得一次二级货币奖励", "ScoresForBonus" },
                    { "每次奖励二级货币数量", "GemsPerBonus" },
                    { "每次购买主题延长时间（天）", "ThemeProlongDays" },
                };
                var gameConfigDatas = SimpleCSVFileParser.ToObject<GameConfig>(gameConfigData.text,
                    GAMECONFIG_HEADER_ROW,
                    GAMECONFIG_DATA_COL_START,
                    GAMECONFIG_DATA_ROW_START,
                    -1, -1,
                    headingOverrides);
                // A sheet with no data rows throws here, and the exception is caught below.
                _gameConfig = gameConfigDatas[0];
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Follows the same pattern as LoadGameConfig for the product sheet. Any failure, including
        /// a row with an invalid ProductType thrown from ProcessShopChargeDatas, is logged and
        /// leaves _shopChargeDatas null.
        /// </summary>
        void LoadIapData()
        {
            var iapData = Resources.Load<TextAsset>(Constants.PATH_IAPDATA);
            if (iapData == null)
            {
                Debug.LogWarning("Could not load IAP data.");
                return;
            }
            if (string.IsNullOrEmpty(iapData.text))
            {
                Debug.LogWarning("IAP data invalid.");
                return;
            }
            try
            {
                var headingOverrides = new Dictionary<string, string>
                {
                    { "序号", "Index" },
                    { "计费代码", "PayCode" },
                    { "计费点名称", "ProductName" },
                    { "资费（元）", "ProductCost" },
                };
                var shopChargeDatas = SimpleCSVFileParser.ToObject<ShopChargeData>(iapData.text,
                    IAPDATA_HEADER_ROW,
                    IAPDATA_DATA_COL_START,
                    IAPDATA_DATA_ROW_START,
                    -1, -1,
                    headingOverrides);

                shopChargeDatas = ProcessShopChargeDatas(shopChargeDatas);
                _shopChargeDatas = new List<ShopChargeData>(shopChargeDatas);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Drops rows that ProcessShopChargeData rejects, sorts the rest by Index ascending, then
        /// assigns icons and theme tags in that order.
        /// </summary>
        ShopChargeData[] ProcessShopChargeDatas(ShopChargeData[] datas)
        {
            var result = new List<ShopChargeData>();
            for (var i = 0; i < datas.Length; i++)
            {
                var data = datas[i];
                if (ProcessShopChargeData(data))
                {
                    result.Add(data);
                }
                else
                {
                    Debug.Log("Skipping ShopChargeData #" + i + " due to processing failure.");
                }
            }

            // Sorting first makes icon numbers and theme tags follow Index order. Renumbering
            // indices therefore changes which stored theme expiry a product maps to.
            result.Sort((data1, data2) => (data1.Index - data2.Index));

            var gemCount = 0;
            var themeCount = 0;
            for (var i = 0; i < result.Count; i++)
            {
                var data = result[i];
                switch (data.ProductType)
                {
                    case ProductType.Gem:
                        gemCount++;
                        break;
                    case ProductType.Theme:
                        themeCount++;
                        break;
                    case ProductType.None:
                    default:
                        throw new ArgumentOutOfRangeException("ShopChargeData #" + data.Index + " has invalid ProductType: " + data.ProductType);
                }
            }

            var gemIterator = 0;
            var themeIterator = 0;
            for (var i = 0; i < result.Count; i++)
            {
                var data = result[i];
                switch (data.ProductType)
                {
                    case ProductType.Gem:
                        // Scales the position over PRODUCTICON_COUNT_GEM icons. Example with 4 gem
                        // packs: positions 1 to 4 give 1.5, 3, 4.5 and 6, truncated to gem1, gem3,
                        // gem4 and gem6. With more packs than icons the first values fall below 1,
                        // hence the Max.
                        var icon = Math.Max(1, (int)(((float)(gemIterator + 1) / gemCount) * PRODUCTICON_COUNT_GEM));
                        data.ProductIcon = string.Format(PRODUCTICON_GEM, icon);
                        gemIterator++;
                        break;
                    case ProductType.Theme:
                        data.ProductIcon = string.Format(PRODUCTICON_THEME, themeIterator + 1);
                        // Tags theme1, theme2 and so on key the theme's expiry date and become the
                        // name passed to SetThemeName on redeem.
                        data.Tag = string.Format(THEMEID, themeIterator + 1);
                        themeIterator++;
                        break;
                    default:
                        break;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns false to drop the row for an Index below 1, an empty or unrecognized name, an
        /// unparsable gem amount or any exception. On success it sets ProductType, the Tag for gems
        /// and the stored BuyCount, and marks costs under 1 as one-time.
        /// </summary>
        bool ProcessShopChargeData(ShopChargeData data)
        {
            try
            {
                var index = data.Index;
                if (index < 1)
                {
                    Debug.Log("ProcessShopChargeData: Invalid Index: " + index + ", must >= 1.");
                    return false;
                }
                string name;
                {
                    name = data.ProductName;
                    if (name != null)
                    {
                        name = name.Trim(' ', '\t', '\n', '\r');
                    }
                }
                if (string.IsNullOrEmpty(name))
                {
                    Debug.Log("ProcessShopChargeData: Empty ProductName.");
                    return false;
                }
                if (name.EndsWith(PRODUCTNAME_SUFFIX_GEM))
                {
                    data.ProductType = ProductType.Gem;
                    // Example: a name made of 100 followed by the suffix leaves 100, which is
                    // stored as the Tag string and parsed again on redeem.
                    var amountString = name.Remove(name.Length - PRODUCTNAME_SUFFIX_GEM.Length);
                    int gemAmount;
                    if (string.IsNullOrEmpty(amountString) || !int.TryParse(amountString, out gemAmount))
                    {
                        Debug.Log("ProcessShopChargeData: Invalid gem amount.");
                        return false;
                    }
                    data.Tag = gemAmount.ToString();
                }
                else if (name.EndsWith(PRODUCTNAME_SUFFIX_GEM2))
                {
                    data.ProductType = ProductType.Gem;
                    var amountString = name.Remove(name.Length - PRODUCTNAME_SUFFIX_GEM2.Length);
                    int gemAmount;
                    if (string.IsNullOrEmpty(amountString) || !int.TryParse(amountString, out gemAmount))
                    {
                        Debug.Log("ProcessShopChargeData: Invalid gem amount.");
                        return false;
                    }
                    data.Tag = gemAmount.ToString();
                }
                else if (name.EndsWith(PRODUCTNAME_SUFFIX_GEM3))
                {
                    data.ProductType = ProductType.Gem;
                    var amountString = name.Remove(name.Length - PRODUCTNAME_SUFFIX_GEM3.Length);
                    int gemAmount;
                    if (string.IsNullOrEmpty(amountString) || !int.TryParse(amountString, out gemAmount))
                    {
                        Debug.Log("ProcessShopChargeData: Invalid gem amount.");
                        return false;
                    }
                    data.Tag = gemAmount.ToString();
                }
                else if (name.EndsWith(PRODUCTNAME_SUFFIX_GEM4))
                {
                    data.ProductType = ProductType.Gem;
                    var amountString = name.Remove(name.Length - PRODUCTNAME_SUFFIX_GEM4.Length);
                    int gemAmount;
                    if (string.IsNullOrEmpty(amountString) || !int.TryParse(amountString, out gemAmount))
                    {
                        Debug.Log("ProcessShopChargeData: Invalid gem amount.");
                        return false;
                    }
                    data.Tag = gemAmount.ToString();
                }
                else if (name.StartsWith(PRODUCTNAME_PREFIX_THEME))
                {
                    data.ProductType = ProductType.Theme;
                }
                else
                {
                    Debug.Log("ProcessShopChargeData: Empty ProductName.");
                    return false;
                }

                data.BuyCount = GetProductBuyCount(data.Index);

                // Products costing less than 1 are one-time; the shop cell disables them once
                // BuyCount is non-zero.
                if (data.ProductCost < 1)
                {
                    Debug.Log("Set unrepeatable IAP point ShopChargeData with index "+data.Index);
                    data.IsRepeated = false;
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("Error processing ShopChargeData. Data will be dropped.");
                Debug.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// The null default tells a missing key apart, and a missing key counts as 0.
        /// </summary>
        int GetProductBuyCount(int index)
        {
            var key = string.Format(KEY_BUYCOUNT, index);
            var encryptedCount = PlayerPrefs.GetString(key, null);
            int count;
            if (encryptedCount == null)
            {
                count = 0;
            }
            else
            {
                var encryptedData = new EncryptedData<int>(encryptedCount, false);
                count = encryptedData.Value;
            }
            return count;
        }

        /// <summary>
        /// Reads, increments and stores the count for that Index, then returns the new value.
        /// </summary>
        int UpdateProductBuyCount(int index)
        {
            var key = string.Format(KEY_BUYCOUNT, index);
            var encryptedCount = PlayerPrefs.GetString(key, null);
            int count;
            if (encryptedCount == null)
            {
                count = 0;
            }
            else
            {
                var encryptedData = new EncryptedData<int>(encryptedCount, false);
                count = encryptedData.Value;
            }
            count++;

            var encryptedData1 = new EncryptedData<int>(count);
            PlayerPrefs.SetString(key, encryptedData1.EncryptedValue);
            return count;
        }

        #endregion

        #region Utils

        /// <summary>
        /// Configured only on first fetch. Later changes such as BuyCount reach the cells through
        /// the shared ShopChargeData objects when the table refreshes.
        /// </summary>
        ShopChargePopup GetShopChargePopup()
        {
            if (_shopChargePopup == null)
            {
                _shopChargePopup = PopupManager.Instance.GetPopup<ShopChargePopup>(true);
                _shopChargePopup.Configure(_shopChargeDatas);
            }
            return _shopChargePopup;
        }

        ExitPopup GetExitPopup()
        {
            if (_exitPopup == null)
            {
                _exitPopup = PopupManager.Instance.GetPopup<ExitPopup>(true);
            }
            return _exitPopup;
        }

        MessagePopup GetMessagePopup()
        {
            if (_messagePopup == null)
            {
                _messagePopup = PopupManager.Instance.GetPopup<MessagePopup>(true);
            }
            return _messagePopup;
        }

        /// <summary>
        /// Bumps the stored buy count before granting, so the record's BuyCount matches storage
        /// when OnProductBoughtEvent refreshes the shop. Theme purchases extend the expiry and then
        /// select the theme.
        /// </summary>
        void RedeemProduct(ShopChargeData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            data.BuyCount = UpdateProductBuyCount(data.Index);

            switch (data.ProductType)
            {
                case ProductType.Gem:
                    AddGem(int.Parse(data.Tag));
                    break;
                case ProductType.Theme:
                    ProlongThemeExpireDate(data.Tag);
                    SetThemeName(data.Tag);
                    break;
                default:
                    throw new Exception("ShopChargeManager: Invalid ProductType: " + data.ProductType + ". This should never happen.");
            }
            OnProductBought();
        }

        /// <summary>
        /// Returns the first record with that pay code, or null when none matches.
        /// </summary>
        ShopChargeData GetShopChargeDataByPayCode(string paycode)
        {
            foreach (var data in _shopChargeDatas)
            {
                if (data.PayCode == paycode)
                {
                    return data;
                }
            }
            return null;
        }

        #endregion

        #region Debug
        /// <summary>
        /// Clears the balance, theme expiries, buy counts and reward timestamp. The next GetGem
        /// then reseeds StartingGem, and the next UpdateReward restarts the reward period.
        /// </summary>
        void ResetIapData()
        {
            Debug.LogWarning("Resetting IAP data...");
            PlayerPrefs.DeleteKey(KEY_GEM);

            foreach (var data in _shopChargeDatas)
            {
                if (data.ProductType == ProductType.Theme)
                {
                    SetThemeExpireDate(data.Tag, DateTime.MinValue);
                }

                var key = string.Format(KEY_BUYCOUNT, data.Index);
                PlayerPrefs.DeleteKey(key);
                data.BuyCount = 0;
            }

            PlayerPrefs.DeleteKey(KEY_REWARD_TIMESTAMP);

            if (_shopChargePopup != null)
            {
                _shopChargePopup.UpdateUI();
            }
        }

        void InstantReward()
        {
            Debug.LogWarning("Making instant reward...");

            // Back-dates the timestamp to one period minus ten seconds ago, so the reward becomes
            // due about ten seconds later, around the next poll.
            var everyHourKickInMinusTenSeconds = new EncryptedData<DateTime>(DateTime.Now - TimeSpan.FromMinutes(REWARD_PERIOD_MINUTES) + TimeSpan.FromSeconds(10));
            PlayerPrefs.SetString(KEY_REWARD_TIMESTAMP, everyHourKickInMinusTenSeconds.EncryptedValue);
        }
        #endregion

        #region Notify Handler

        /// <summary>
        /// Handler exceptions are logged rather than passed to the caller, so the write that
        /// triggered the event stands.
        /// </summary>
        void OnGemChanged(int val, int inc)
        {
            if (OnGemChangedEvent != null)
            {
                try
                {
                    OnGemChangedEvent(val, inc);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void OnThemeChanged(string themeName)
        {
            if (OnThemeChangedEvent != null)
            {
                try
                {
                    OnThemeChangedEvent(themeName);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void OnInsufficientGem()
        {
            if (OnInsufficientGemEvent != null)
            {
                try
                {
                    OnInsufficientGemEvent();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void OnProductBought()
        {
            if (OnProductBoughtEvent != null)
            {
                try
                {
                    OnProductBoughtEvent();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        #endregion

        #region Event Handlers

        void HandleOnBillingFinishEvent(bool success, string paycode)
        {
            // Failed payments are ignored, and only successful ones are redeemed by pay code.
            if (success)
            {
                var data = GetShopChargeDataByPayCode(paycode);
                if (data == null)
                {
                    Debug.LogError("ShopChargeManager: Unable to find ShopChargeData with matching paycode: " + paycode);
                    return;
                }
                RedeemProduct(data);
            }
        }
        #endregion
    }
}
