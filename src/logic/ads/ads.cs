/*
 * Decides when three kinds of ads may be offered and shows them through the ads service: an
 * interstitial after losses, a rewarded roulette ad when gold is just short of the spin fee, and a
 * rewarded ad after a defeat. Each rule is a derived boolean atom that reads loss counters, watch
 * times, the account's gold and fee, and a timer. The Show methods recheck their rule, record the
 * watch and show the ad. For rewarded ads they grant gold through the account only when the
 * service reports Success. OnGameDefeat and OnGameStart feed the loss counters between games.
 */
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;
using CodeWriter.Logging;
using System;
using Assets.game.logic.account;

namespace Assets.game.logic.ads
{
    /// <summary>
    /// Thrown by ShowGameDefeatAd when the offer is available but the service has no rewarded ad
    /// ready.
    /// </summary>
    public class NoAdsAvailableException : Exception
    {
        public NoAdsAvailableException()
            : base("NoAdsAvailable")
        {
        }
    }

    public class Ads
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Ads));

        private readonly Assets.game.model.ads.AdsDef m_def;
        private TimerAtom m_timer;

        private readonly CodeWriter.Storage.IStorage m_localStorage = Locator.Resolve<CodeWriter.Storage.IStorage>(Defines.ServiceNames.LocalStorage);
        private readonly CodeWriter.Ads.IAdsService m_adsService = Locator.Resolve<CodeWriter.Ads.IAdsService>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();

        /// <summary>
        /// The roulette watch time and the defeat watch times are kept in local storage. The loss
        /// counters and the interstitial and defeat show times are in-memory atoms that start over
        /// with each Ads instance.
        /// </summary>
        private CodeWriter.Async.Atom<DateTime> m_lastRouletteAdsWatchTime;
        private CodeWriter.Async.Atom<DateTime> m_lastGameInterstitialWatchTime;
        private CodeWriter.Async.Atom<int> m_interstitialLosses;
        private CodeWriter.Async.Atom<int> m_gameDefeatLosses;
        private CodeWriter.Async.Atom<DateTime[]> m_gameDefeatAdsWatchTimes;
        private CodeWriter.Async.Atom<int> m_gameDefeatNextAwardIndex;
        private CodeWriter.Async.Atom<DateTime> m_lastDefeatAdsShowTime;

        public Ads(Assets.game.model.ads.AdsDef def)
        {
            m_def = def;
            m_timer = new TimerAtom(15f);
            m_interstitialLosses = Atom.Value(0);
            m_gameDefeatLosses = Atom.Value(0);
            // The interstitial watch time starts at MinValue, so only the loss count and the
            // service can block the first interstitial. The defeat show time starts at the current
            // time.
            m_lastGameInterstitialWatchTime = Atom.Value(DateTime.MinValue);
            m_lastRouletteAdsWatchTime = AtomStorage.DateTimeValue(m_localStorage, "ads_lr", DateTime.MinValue);
            m_gameDefeatAdsWatchTimes = AtomStorage.DateTimeArraysValue(m_localStorage, "ads_dt", new DateTime[0]);
            // Unity's integer Random.Range excludes the upper bound, so the index always falls
            // inside loseAds.awards. ShowGameDefeatAd deactivates this atom after each show.
            m_gameDefeatNextAwardIndex = Atom.Func(() => UnityEngine.Random.Range(0, m_def.loseAds.awards.Length));
            m_lastDefeatAdsShowTime = Atom.Value(DateTime.Now);

            isGameInterstitialAdAwailable = Atom.Func<bool>(() =>
            {
                // The timer is read first so it counts among the rule's inputs, alongside the
                // DateTime.Now comparisons below.
                m_timer.Get();

                // Needs at least intervalLoses defeats since the last interstitial,
                // intervalMinutes since it was shown, and then an ad ready in the service.
                if (m_interstitialLosses.value < m_def.interstitialAds.intervalLoses)
                {
                    return false;
                }
                double minDiff = (DateTime.Now - m_lastGameInterstitialWatchTime.value).TotalMinutes;
                if (minDiff < m_def.interstitialAds.intervalMinutes)
                {
                    return false;
                }
                if (!m_adsService.isInterstitialAdAvailable)
                {
                    return false;
                }
                return true;
            });

            isRouleteAdAwailable = Atom.Func<bool>(() =>
            {
                m_timer.Get();

                // Offered only when the last roulette ad is intervalMinutes old, gold is below the
                // spin fee but at least fee times spinGoldMinPercent, and a rewarded ad is ready.
                if ((DateTime.Now - m_lastRouletteAdsWatchTime.value).TotalMinutes < m_def.rouletteAds.intervalMinutes)
                {
                    return false;
                }
                int gold = m_account.gold.value;
                int fee = m_account.spinGoldFee.value;
                if (gold >= fee || gold < fee * m_def.rouletteAds.spinGoldMinPercent)
                {
                    return false;
                }
                if (!m_adsService.isRewardedAdAvailable)
                {
                    return false;
                }
                return true;
            });

            isGameDefeatAdAwailable = Atom.Func<bool>(() =>
            {
                m_timer.Get();

                // Requires the gold fee to have reached minRouletteGoldFee and at least one loss.
                // Off the multiples of intervalLosses, one minute must also have passed since the
                // offer was last shown or dropped; on a multiple that wait is skipped.
                if (m_account.spinGoldFee.value < m_def.loseAds.minRouletteGoldFee)
                {
                    return false;
                }
                if (m_gameDefeatLosses.value == 0)
                {
                    return false;
                }
                if (m_gameDefeatLosses.value % m_def.loseAds.intervalLosses != 0)
                {
                    if ((DateTime.Now - m_lastDefeatAdsShowTime.value).TotalMinutes < 1f)
                    {
                        return false;
                    }
                }
                // The oldest stored watch must be intervalMunites old, which allows at most
                // countPerInterval watches per interval. With three slots watched at minutes 0, 20
                // and 40 and an interval of 60, the ad returns at minute 60. An empty list yields
                // MinValue and passes.
                if ((DateTime.Now - GetMinDefeatAdsWatchTime()).TotalMinutes < m_def.loseAds.intervalMunites)
                {
                    return false;
                }
                return true;
            });
        }

        public int gameDefeatAdAward
        {
            get
            {
                // Reading this draws on m_gameDefeatNextAwardIndex.
                return m_def.loseAds.awards[m_gameDefeatNextAwardIndex.value];
            }
        }

        public IAtom<bool> isGameInterstitialAdAwailable { get; private set; }
        public IAtom<bool> isRouleteAdAwailable { get; private set; }
        public IAtom<bool> isGameDefeatAdAwailable { get; private set; }

        /// <summary>
        /// Resets the loss count and the watch time before the ad is shown, so the next
        /// interstitial needs a fresh run of losses and minutes.
        /// </summary>
        public Future ShowGameInterstitialAd()
        {
            return Future.Run<CodeWriter.Ads.InterstitialShowResult>(() =>
            {
                if (!isGameInterstitialAdAwailable.value)
                {
                    throw new InvalidOperationException("Game interstitial ad not awailable");
                }
                m_interstitialLosses.value = 0;
                m_lastGameInterstitialWatchTime.value = DateTime.Now;
                m_log.Debug("ShowGameInterstitialAd");
                return m_adsService.ShowInterstitialAd();
            });
        }

        public Future ShowRouletteAd()
        {
            return Future.Run(() =>
            {
                if (!isRouleteAdAwailable.value)
                {
                    throw new InvalidOperationException("Roulette ad not awailable");
                }
                m_log.Debug("ShowRouletteAd");
                // The watch time is recorded before the ad is shown, so a cancelled ad still
                // starts the interval. On Success the account receives exactly the gold missing
                // for a spin: a fee of 100 and gold of 70 give 30, and Max keeps the grant at zero
                // if gold already covers the fee.
                m_lastRouletteAdsWatchTime.value = DateTime.Now;
                return Future.Value()
                    .Then(() => m_adsService.ShowRewardedAd())
                    .Then((CodeWriter.Ads.RewardedAdShowResult result) =>
                    {
                        if (result != CodeWriter.Ads.RewardedAdShowResult.Success)
                        {
                            throw new OperationCanceledException();
                        }
                    })
                    .Then(() => m_account.GiveGoldReward(Math.Max(0, m_account.spinGoldFee.value - m_account.gold.value)));
            });
        }

        /// <summary>
        /// Grants the reward passed in by the caller; it is not read again from gameDefeatAdAward.
        /// </summary>
        public Future ShowGameDefeatAd(int reward)
        {
            return Future.Run(() =>
            {
                if (!isGameDefeatAdAwailable.value)
                {
                    throw new InvalidOperationException("Game defeat ad not awailable");
                }
                m_log.Debug("ShowGameDefeatAd");
                // The loss counter, award pick and show time are reset before the service check,
                // so a missing ad still uses up this offer. A watch slot is taken once an ad is
                // ready, even if the ad is then cancelled.
                m_gameDefeatLosses.value = 0;
                m_gameDefeatNextAwardIndex.Deactivate();
                m_lastDefeatAdsShowTime.value = DateTime.Now;
                if (!m_adsService.isRewardedAdAvailable)
                {
                    throw new NoAdsAvailableException();
                }
                SetDefeatAdsLastWatchTime(DateTime.Now);
                return Future.Value()
                    .Then(() => m_adsService.ShowRewardedAd())
                    .Then((CodeWriter.Ads.RewardedAdShowResult result) =>
                    {
                        if (result != CodeWriter.Ads.RewardedAdShowResult.Success)
                        {
                            throw new OperationCanceledException();
                        }
                    })
                    .Then(() => m_account.GiveGoldReward(reward));
            });
        }

        /// <summary>
        /// Counts a defeat toward both the interstitial rule and the defeat-ad rule.
        /// </summary>
        public void OnGameDefeat()
        {
            m_interstitialLosses.value++;
            m_gameDefeatLosses.value++;
        }

        /// <summary>
        /// A defeat offer still available when a new game starts is dropped: the loss count returns
        /// to zero and the show time restarts the one-minute wait.
        /// </summary>
        public void OnGameStart()
        {
            if (isGameDefeatAdAwailable.value)
            {
                m_lastDefeatAdsShowTime.value = DateTime.Now;
                m_gameDefeatLosses.value = 0;
            }
        }

        /// <summary>
        /// Time of the oldest stored watch, or MinValue when none is stored.
        /// </summary>
        private DateTime GetMinDefeatAdsWatchTime()
        {
            DateTime[] arr = m_gameDefeatAdsWatchTimes.value;
            int minDateIndex = GetMinDateIndex(arr);
            return minDateIndex == -1 ? DateTime.MinValue : arr[minDateIndex];
        }

        private void SetDefeatAdsLastWatchTime(DateTime dt)
        {
            // грузим
            DateTime[] arr = m_gameDefeatAdsWatchTimes.value;
            // The array is resized to countPerInterval. The first entries are kept and new slots
            // are filled with default(DateTime), which equals MinValue, so empty slots are used
            // before any real time is overwritten.
            DateTime[] newArr = new DateTime[m_def.loseAds.countPerInterval];
            Array.Copy(arr, newArr, Math.Min(arr.Length, newArr.Length));

            // находим min индекс
            int minDateIndex = GetMinDateIndex(newArr);

            // записываем dt по индексу
            newArr[minDateIndex] = dt;

            // сохраняем
            m_gameDefeatAdsWatchTimes.value = newArr;
        }

        /// <summary>
        /// Index of the earliest date. On ties the first one is kept, and an empty array returns
        /// -1.
        /// </summary>
        private static int GetMinDateIndex(DateTime[] arr)
        {
            int minDateIndex = -1;
            for (int i = 0; i < arr.Length; i++)
            {
                if (minDateIndex == -1)
                {
                    minDateIndex = i;
                    continue;
                }                
                if (arr[i] >= arr[minDateIndex])
                {
                    continue;
                }
                minDateIndex = i;
            }
            return minDateIndex;
        }
    }
}
