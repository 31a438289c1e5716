using CustomMenu;
using Newtonsoft.Json;
using Ragdoll.Menu;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;

namespace DailyReward
{
    // This class controls how the data is setuped 
    // for the UI and button and how the reward 
    // is given to the player
    internal class DailyRewardComponent : TimeDailyManager
    {
        // All the rewards are here,
        // day by day
        [SerializeField]
        internal List<DailyRewardAsset> gifts = new List<DailyRewardAsset>();

        [SerializeField]
        List<Avatar> avatars = new List<Avatar>();

        [SerializeField]
        List<RewardSkin> rewardSkins = new List<RewardSkin>();

        [SerializeField]
        internal Button button;

        [SerializeField]
        internal Button doubleButton;

        [SerializeField]
        internal Button adsButton;

        [SerializeField]
        internal Customizer customizer;

        [SerializeField]
        internal GameObject bonusButtonGameObject;

        [SerializeField]
        internal Button bonusBtn;

        [SerializeField]
        BackgroundChecker backgroundChecker = new BackgroundChecker();
        
        [SerializeField]
        CoinsHandler coinReciever;

        private void OnValidate()
        {
            // Only fills the field in the editor when it is empty, so an explicitly assigned
            // handler is kept.
            if (coinReciever == null)
            {
                coinReciever = FindObjectOfType<CoinsHandler>();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            GGManager.Log("DailyRewardComponent Awake");
        }

        // This function loops each gift
        // and sets up the icon of the reward
        // from its type and amount.
        // If the reward is a skin, the skin
        // reward is set up from the avatars.
        private IEnumerator SetupGifts(System.DateTime serverTime)
        {
            foreach(DailyRewardAsset gift in gifts)
            {
                if (gift.GetDailyRewardType() == DailyRewardType.Skin)
                {
                    gift.SetSkinReward(avatars);
                }
                else if(gift.GetDailyRewardType() == DailyRewardType.Coin)
                {
                    // Find returns null when no RewardSkin is set up for this type, and the
                    // threshold reads below would then throw.
                    var rewardSkin = rewardSkins.Find(a=> a.dailyRewardType == gift.GetDailyRewardType());

                    // The ranges are tried in order and the first match wins. With slightlyMax 50,
                    // normallyMin 51, normallyMax 200 and manyMin 201, an amount of 120 gets the
                    // normal icon. A negative amount, or one that falls in a gap between ranges,
                    // keeps its previous icon.
                    if (gift.GetAmount() >= 0 && gift.GetAmount() <= rewardSkin.slightlyMax)
                    {
                        gift.icon = rewardSkin.slightly;
                    }
                    else if (gift.GetAmount() >= rewardSkin.normallyMin && gift.GetAmount() <= rewardSkin.normallyMax)
                    {
                        gift.icon = rewardSkin.normally;
                    }
                    else if (gift.GetAmount() >= rewardSkin.manyMin)
                    {
                        gift.icon = rewardSkin.many;
                    }
                }else if(gift.GetDailyRewardType() == DailyRewardType.Souls)
                {
                    var rewardSkin = rewardSkins.Find(a => a.dailyRewardType == gift.GetDailyRewardType());

                    if (gift.GetAmount() >= 0 && gift.GetAmount() <= rewardSkin.slightlyMax)
                    {
                        gift.icon = rewardSkin.slightly;
                    }
                    else if (gift.GetAmount() >= rewardSkin.normallyMin && gift.GetAmount() <= rewardSkin.normallyMax)
                    {
                        gift.icon = rewardSkin.normally;
                    }
                    else if (gift.GetAmount() >= rewardSkin.manyMin)
                    {
                        gift.icon = rewardSkin.many;
                    }
                }else if (gift.GetDailyRewardType() == DailyRewardType.Energy)
                {
                    var rewardSkin = rewardSkins.Find(a => a.dailyRewardType == gift.GetDailyRewardType());

                    if (gift.GetAmount() >= 0 && gift.GetAmount() <= rewardSkin.slightlyMax)
                    {
                        gift.icon = rewardSkin.slightly;
                    }
                    else if (gift.GetAmount() >= rewardSkin.normallyMin && gift.GetAmount() <= rewardSkin.normallyMax)
                    {
                        gift.icon = rewardSkin.normally;
                    }
                    else if (gift.GetAmount() >= rewardSkin.manyMin)
                    {
                        gift.icon = rewardSkin.many;
                    }
                }

                // Each gift is handled on its own frame, so a long list is spread over several
                // frames instead of one.
                yield return new WaitForEndOfFrame();
            }
            yield return null;

            // Resets every day to its normal look before SetupPanelsAndButtons marks the claimed
            // day and the selected day.
            customizer.CustomizeAllToNormal();

            SetupPanelsAndButtons(serverTime);
            
        }

        // This function checks if
        // the next reward is claimable
        // or not. 
        private void SetupPanelsAndButtons(System.DateTime serverTime)
        {
            if (transitions.isDailyReady(serverTime.Ticks, transitions.ResetTimerAsset))
            {
                ActivateButton(data.nextGiftID);
            }
            // Next Day is not ready yet
            else
            {
                DisableButton();

                // When the transitions are not ready
                // it means that it will show
                // the transitions title from
                // the previous day
                // So every time the transitions
                // are not ready, we need to show 
                // the previous day title without
                // adding 1 to it.
                int ID = data.nextGiftID;
                // IDs from 2 up to the last index show the previous day. IDs 0 and 1 fall back
                // to day 0.
                if (ID < gifts.Count &&  ID > 1)
                {
                    customizer.CustomizeSelectedClaimedDay(data.nextGiftID - 1, gifts[ID - 1].icon, gifts[ID - 1].GetDailyRewardType());
                }
                else
                {
                    customizer.CustomizeSelectedClaimedDay(0, gifts[0].icon, gifts[0].GetDailyRewardType());
                }
               
            }

            // Runs on both branches, after the claimable or claimed day has already been
            // customized.
            customizer.CustomizeAllToNormalClaimed();
        }

        // This function setups the panels and buttons
        // of daily rewards
        internal void SetupRewards(System.DateTime serverTime)
        {
            StartCoroutine(SetupGifts(serverTime));
        }

        // This function activates the claim buttons
        // and gives the reward to the player
        // with the giftID
        internal void ActivateButton(int giftId)
        {
            // Without a successful login, the day is counted locally in PlayerPrefs. This replaces
            // the giftId the caller passed in.
            if (!GGManager.isLoginSuccess)
            {
                string saveTime = System.DateTime.Now.ToString("yyyyMMdd");
                // A key named after today's local date marks that today has already been counted,
                // so the counter moves at most once per calendar day.
                if (!PlayerPrefs.HasKey(saveTime))
                {
                    Debug.Log("kiro保存的日期是：" + saveTime);
                    PlayerPrefs.SetInt("muchDay", PlayerPrefs.GetInt("muchDay") + 1);
                    // muchDay counts 1 to 15 and wraps back to 1, so the local giftId stays
                    // between 0 and 14. This assumes gifts has at least 15 entries.
                    if (PlayerPrefs.GetInt("muchDay") == 16)
                    {
                        PlayerPrefs.SetInt("muchDay", 1);
                    }
                    PlayerPrefs.SetInt("gotReward", 0);
                    PlayerPrefs.SetString(saveTime, "true");
                    giftId = PlayerPrefs.GetInt("muchDay") - 1;

                    PlayerPrefs.Save();
                }
                else if (PlayerPrefs.GetInt("gotReward") == 1)
                {
                    Debug.Log("kiro今天是第几天：" + PlayerPrefs.GetInt("muchDay") + "是否是引导页面" + GGManager.isTutorial + "已经获得了奖励要退出了");
                    // When today's reward was already claimed, the button is only set up again
                    // during the tutorial, and gotReward is then cleared.
                    if (!GGManager.isTutorial)
                    {
                        return;
                    }
                    PlayerPrefs.SetInt("gotReward", 0);
                }
            }
            Debug.Log("kiro--DailyRewardComponent--ActivateButton:" + giftId);
            bonusButtonGameObject.SetActive(true);
            // A claim hid the claim and double buttons, so a new gift shows them again.
            button.gameObject.SetActive(true);
            doubleButton.gameObject.SetActive(true);
          
            // Listeners are removed first so that calling this more than once does not give the
            // reward several times per click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                GetGift(giftId);
            });

            doubleButton.onClick.RemoveAllListeners();
            doubleButton.onClick.AddListener(() =>
            {
                GetDoubleGiftForVideo(giftId);
            });
            // A skin has no doubled version, so the double button is hidden for it.
            if (gifts[giftId].GetDailyRewardType() == DailyRewardType.Skin)
            {
                doubleButton.gameObject.SetActive(false);
            }

            customizer.CustimizeSelectedDay(giftId, gifts[giftId].icon, gifts[giftId].GetAmount(), gifts[giftId].GetDailyRewardType());

            // Day 0 has no previous day to show as claimed.
            if (giftId > 0)
            {
                customizer.CustomizeNormalClaimedDay(giftId - 1, gifts[giftId - 1].icon, gifts[giftId - 1].GetDailyRewardType());
            }


            FindObjectOfType<Menu>().ActivateBonusButtonOnReady();

            // Stops the timer check, because the reward is already claimable until it is claimed.
            transitions.EndCheckingForRoulette();
        }

        // This function disables the claim buttons
        private void DisableButton()
        {
            bonusButtonGameObject.SetActive(false);
        }

        /// <summary>
        /// Calls the base OnDestroy on purpose to stop the update checker while the object stays
        /// alive.
        /// </summary>
        internal void DisableButtonAndEndChecking()
        {
            // Ending the updatechecker, it means that the transition
            // is endless, it will not repeat again on the TimeDailyManager Class
            base.OnDestroy();

            // Then disabling the bonus button
            DisableButton();

        }

        // This function gets the reward
        // of the player
        private void GetGift(int id, bool useCustomizer = true)
        {
            Debug.Log("kiro--DailyRewardComponent--GetGift每日奖励:"+id);
            GGManager.showAD(10);

            // From CustomMenu value 5 upward, claiming requires a network connection. An offline
            // player gets the no-internet window and receives no reward.
            if (PlayerGlobalSettings.Instance.CustomMenu >= 5)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    gameSettingsMenu.OpenNoInternet();
                    return;
                }
            }

            // Initializing the gift
            // We need this for optimize access inside this function
            var gift = gifts[id];

            int nextId;
            // After the last day the selection wraps around to day 0.
            if (id < gifts.Count - 1)
            {
                nextId = id + 1;
            }
            else
            {
                nextId = 0;
            }

            // The extra reward passes false: it leaves the days' look and the day count as they are.
            if (useCustomizer)
            {
                customizer.CustomizeNormalClaimedDay(id, gift.icon, gift.GetDailyRewardType());
                customizer.CustimizeSelectedDay(nextId, gifts[nextId].icon, gifts[nextId].GetAmount(), gifts[nextId].GetDailyRewardType());

                Click();
            }

            DisableButton();

            // CustomMenu value 0 is treated as the tutorial claim step: it logs step 12, claims in
            // the custom menu and turns its claim state on.
            if (PlayerGlobalSettings.Instance.CustomMenu == 0)
            {
                var analyticsModuleManager = AnalyticsModuleManager.instance;
                if (analyticsModuleManager != null)
				{
                    analyticsModuleManager.devToDev.LogTutorialStep(12);
                }
                var customMenu = FindObjectOfType<CustomMenuManager>();
                // FindObjectOfType can return null here and this call does not check it, unlike
                // the Menu lookup below.
                customMenu.Claim();
                {
                    var menu = FindObjectOfType<Ragdoll.Menu.Menu>();
                    if (menu != null)
                    {
                        menu.EveryBonusBack();
                    }
                }

                customMenu.Turn(true);
                customMenu.TurnClaim(true);
            }

            var dailyQuestData = DailyQuestData.Instance;
            if (dailyQuestData != null)
                dailyQuestData.AddStatistic(DailyStatName.takeDailyReward);
            // GetReward also sets gotReward to 1, which makes a later ActivateButton on the same
            // offline day return early.
            GetReward(gift);

            button.gameObject.SetActive(false);
            doubleButton.gameObject.SetActive(false);
            // After a claim, only the watch-ad button for an extra reward stays available.
            adsButton.gameObject.SetActive(true);
            adsButton.onClick.RemoveAllListeners();
            adsButton.onClick.AddListener(()=>
            {
                GetNextGiftForVidio();
            });
        }


        private void CallbackNext()
        {
            // The extra reward uses the current data.nextGiftID, not the day that was just
            // claimed, and passes false to GetGift.
            GetGift(data.nextGiftID,false);
            FindObjectOfType<Menu>().EveryBonusBack();
            var analyticsModuleManager = AnalyticsModuleManager.instance;
            // The extra reward is counted in analytics only when the analytics module exists.
            analyticsModuleManager?.devToDev.IncrementDailyReward();
        }

        // This function calls the gift after showing the ad
        private void GetNextGiftForVidio()
        {
            // If no AdsModel instance exists, no ad is shown and the callback never runs.
            AdsModel.Instance?.ShowVideoForReward(CallbackNext);
        }


        private void CallbackDouble(int giftId)
        {
            // The doubled reward is the day that ActivateButton set up and shows.
            DoubleGift(giftId);
        }


        // This function calls the gift after showing the ad
        private void GetDoubleGiftForVideo(int giftId)
        {
            // The doubled reward is ad-based, so it always checks the connection, whatever the
            // CustomMenu value.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                gameSettingsMenu.OpenNoInternet();
                return;
            }

            AdsModel.Instance?.ShowVideoForReward(() => CallbackDouble(giftId));
        }

        // This function gets the reward of double 
        // after watching an ad.
        private void DoubleGift(int id)
        {
            // Setting up the gift with its id
            var gift = gifts[id];

            // Setting up the next id gift
            int nextId = id;
            if (id < gifts.Count - 1)
            {
                nextId = id + 1;
            }
            else
            {
                nextId = 0;
            }

            customizer.CustomizeNormalClaimedDay(id, gift.icon, gift.GetDailyRewardType());
            customizer.CustimizeSelectedDay(nextId, gifts[nextId].icon, gifts[nextId].GetAmount(), gifts[nextId].GetDailyRewardType());


            Click();

            DisableButton();


            // The doubled amount replaces the normal claim instead of being added to it. GetGift
            // is not called on this path.
            GetReward(gift, true);

            button.gameObject.SetActive(false);
            doubleButton.gameObject.SetActive(false);
            adsButton.gameObject.SetActive(true);
            adsButton.onClick.RemoveAllListeners();
            adsButton.onClick.AddListener(()=>
            {
                GetNextGiftForVidio();
            });
        }


        // This function will check for the 
        // type of rewards the player will receive
        // according to give function and will give
        // the reward prize to the player 
        private void GetReward(DailyRewardAsset gift, bool DoubleReward = false)
        {
            GGManager.Log("DailyRewardComponent GetReward:" + DoubleReward);
            var dailyRewardType = gift.GetDailyRewardType();
            // Saved before the reward is paid, so the claim is recorded for today's local date
            // even if paying it fails.
            PlayerPrefs.SetInt("gotReward", 1);
            PlayerPrefs.Save();
            if (dailyRewardType == DailyRewardType.Coin)
            {
                if (!DoubleReward)
                {
                    coinReciever.AddCoinsAnimation(gift.GetAmount());
                }
                else
                {
                    coinReciever.AddCoinsAnimation(gift.GetDouble());
                }



            }
            else if (DailyRewardType.Souls == dailyRewardType)
            {
                // When no SoulsHandler exists in the scene, souls are added directly to the
                // settings and saved without the animation.
                SoulsHandler soulsHandler = FindObjectOfType<SoulsHandler>();
                if (!DoubleReward)
                {
                    if (soulsHandler != null)
                    {
                        soulsHandler.AddSoulsAnimation(gift.GetAmount());
                    }
                    else
                    {
                        PlayerGlobalSettings.Instance.Souls += gift.GetAmount();
                        PlayerGlobalSettings.Instance.SaveToDefaultPath();
                    }
                }
                else
                {
                    if (soulsHandler != null)
                    {
                        soulsHandler.AddSoulsAnimation(gift.GetDouble());
                    }
                    else
                    {
                        PlayerGlobalSettings.Instance.Souls += gift.GetDouble();
                        PlayerGlobalSettings.Instance.SaveToDefaultPath();
                    }
                }


            }
            else if (DailyRewardType.Energy == dailyRewardType)
            {

                if (!DoubleReward)
                {
                    // This assumes an EnergyHandler exists in the scene. There is no null check
                    // here, unlike for souls.
                    FindObjectOfType<EnergyHandler>().AddEnergyRouletteAndDaily(gift.GetAmount());

                }
                else
                {
                    FindObjectOfType<EnergyHandler>().AddEnergyRouletteAndDaily(gift.GetDouble());

                }
            }
            else if (DailyRewardType.Skin == dailyRewardType)
            {
                // Unlocking the skin last claim
                if (!DoubleReward)
                {
                    // Both branches give the same skin unlock, because a skin has no doubled
                    // version.
                    gift.skinPrize.isUnlocked = true;
                    LoadManager.SaveCharacterData(gift.skinPrize);
                }
                else
                {
                    gift.skinPrize.isUnlocked = true;
                    LoadManager.SaveCharacterData(gift.skinPrize);
                }
            }
        }
    }
}
