/*
 * Hint shop. On load it fills in localized prices, adjusts the title when ads are removed, and
 * listens for purchase results from HintMgr. A buy button locks the UI behind a loading HUD and
 * starts the purchase on the next frame. OnBuyResult unlocks the UI and closes the shop on
 * success, unless a ShopFailedDialog is open.
 */
using System;
using RalbeVex.Public;
using RalbeVex.IAP;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : AYUI.UIFrame.AY_DialogView
{
    [SerializeField]
    Text m_TitleText;
    [SerializeField]
    Text m_PromptTitleText;

    public Text[] PriceTag;
    public Text[] PriceTitle;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        UpdatePriceTag();
        UpdateTitle(args);
		AY_GTA.TrackeventShopView();
        
		HintMgr.onBuyResult.AddListener(OnBuyResult);
    }

    public override void OnUnload()
    {
        HintMgr.onBuyResult.RemoveListener(OnBuyResult);
		closeDetail =0 ;
        base.OnUnload();
    }

    void OnBtnBuy8Click()
    {
		AY_GTA.TrackeventShopClick("btn_Buy8");
        BuyHint(8);
    }

    void OnBtnBuy7Click()
    {
		AY_GTA.TrackeventShopClick("btn_Buy7");
        BuyHint(7);
    }

    void OnBtnBuy6Click()
    {
		AY_GTA.TrackeventShopClick("btn_Buy6");
        BuyHint(6);
    }

    void OnBtnBuy5Click()
    {
		AY_GTA.TrackeventShopClick("btn_Buy5");
        BuyHint(5);
    }

    void OnBtnBuy1Click()
    {
		AY_GTA.TrackeventShopClick("btn_Buy1");
        BuyHint(1);
    }

    void UpdateTitle(object args)
    {
        if (m_PromptTitleText != null && AY_AdsUtils.IsRemoveAds())
        {
            m_PromptTitleText.text = string.Empty;
            // With the prompt text cleared, the title moves to y = 0 and keeps its x position.
            Vector2 pos = (m_TitleText.transform as RectTransform).anchoredPosition;
            (m_TitleText.transform as RectTransform).anchoredPosition = new Vector2(pos.x, 0);
        }
    }

    void UpdatePriceTag()
    {
        for (int i = 0; i < PriceTag.Length; i++)
        {
            // Each price tag's GameObject name is used as its IAP id. PriceTitle must have at
            // least as many entries as PriceTag.
            string iapid = PriceTag[i].name;
            string price = AY_IAPMgr.GetIapData(iapid, "localized_price");
            string title = AY_IAPMgr.GetIapData(iapid, "title");
            // A missing price shows "$--" and a missing title shows "--".
            PriceTag[i].text = string.IsNullOrEmpty(price) ? "$--" : price;
            PriceTitle[i].text = string.IsNullOrEmpty(title) ? "--" : title.ToUpper();
        }
    }

    int GetShopFailedDlgCount()
    {
        var views = viewManager.GetCurrViews();
        int count = 0;
        for (int i = 0; i < views.Length; i++)
        {
            if (views[i].viewName=="ShopFailedDialog")
            {
                count++;
            }
        }
        return count;
    }

    void OnBuyResult(int feedback, int buyId)
    {
        //enable
        viewManager.SetEnable();
        AYUI.UIFrame.AY_ViewManager.SetLoadingHud(false, 8);

        // Every feedback value first unlocks the UI. 0 means purchase or restore succeeded, 1
        // opens ShopFailedDialog with buyId, and 2 (deferred) changes nothing more.
        if (feedback == 0)
        {
            // closeDetail 1 marks a successful purchase; OnUnload resets it to 0.
            closeDetail = 1;
            // Purchasing success or restored success
            int count = GetShopFailedDlgCount();
            // While a ShopFailedDialog is still open, the shop stays open even on success.
            if (count <= 0)
            {
                viewManager.CloseDialog(name, AY_Tween.Hash("name", DIALOG_CLOSE));
            }
        }
        else if (feedback == 1)
        {
            viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
        }
        else if (feedback == 2)
        {
            // Purchasing deferred
        }
    }

    void BuyHint(int type)
    {
        // The type maps directly to the goods id, so BuyHint(8) requests "hint_8".
        string goodsId = "hint_" + type;

        viewManager.SetDisable();
        AYUI.UIFrame.AY_ViewManager.SetLoadingHud(true, 8);
        // The purchase call waits one frame after the UI is disabled and the loading HUD is shown.
        GameUtils.WaitForFramesDo(1, () => {
            HintMgr.BuyHint(goodsId);
        });
    }
}
