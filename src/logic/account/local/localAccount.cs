/*
 * Keeps the player's account (best score, gold, tickets, roulette fee steps, owned and revealed
 * knives and knife sets) in storage-backed atoms seeded from a LocalAccountSettings asset. Most
 * public operations run their change inside Future.Run and go through the private Add and Take
 * helpers: TakeGold and TakeTicket refuse to overdraw, and AddKnife skips owned knives. A new
 * knife goes through AddKnife, which calls CheckSets to record any set whose knives are now all
 * owned; revealing that set later pays its award. SpinRoulette runs these steps in order: charge
 * the fee, raise the fee step, spin, pay the reward, rescale roulette amounts and disable knife
 * items that can no longer drop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeWriter.Async;
using CodeWriter.Logging;
using CodeWriter.Switchers;
using CodeWriter.Storage;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.logic.account.local
{
    /// <summary>
    /// Starting values for a new account. CreateAssetMenu lets the asset be created from Unity's
    /// Create menu under Game/Account Settings. Each field becomes the default of the matching
    /// stored atom in the LocalAccount constructor.
    /// </summary>
    [CreateAssetMenu(fileName = "Account", menuName = "Game/Account Settings")]
    public sealed class LocalAccountSettings : ScriptableObject
    {
        [Header("Currency")]
        public int m_initialGold;
        public int m_iitialTickets;

        [Header("Spin Fee")]
        public int m_initialSpinGoldFeeIndex;
        public int m_initialSpinTicketFeeIndex;

        [Header("Knives")]
        public string m_initialActiveKnife;
        /// <summary>
        /// Knife keys owned from the start; m_initialRevealedKnives lists those already shown to
        /// the player.
        /// </summary>
        public string[] m_initialKnives;
        public string[] m_initialRevealedKnives;

        [Header("Knife Sets")]
        public string[] m_initialKnifeSets;
        public string[] m_initialRevealedKnifeSets;
    }
}

namespace Assets.game.logic.account.local
{
    public sealed class LocalAccount : IAccount
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(LocalAccount));

        /// <summary>
        /// Field initializers run when the instance is built, so these services have to be
        /// registered in Locator before a LocalAccount is constructed. The knife switcher is the
        /// one registered under the roulette knives name.
        /// </summary>
        private readonly Assets.game.logic.knivesRepo.KnivesRepo m_knivesRepo = Locator.Resolve<Assets.game.logic.knivesRepo.KnivesRepo>();
        private readonly Assets.game.logic.knifeSetsRepo.KnifeSetsRepo m_knifeSetsRepo = Locator.Resolve<Assets.game.logic.knifeSetsRepo.KnifeSetsRepo>();
        private readonly Assets.game.logic.roulette.Roulette m_roulette = Locator.Resolve<Assets.game.logic.roulette.Roulette>();
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private readonly ISwitcher<string> m_knifeSwitcher = Locator.Resolve<ISwitcher<string>>(Defines.ServiceNames.Switcher.ROULETTE_KNIVES);

        private readonly Atom<int> m_bestScore;
        private readonly Atom<int> m_gold;
        private readonly Atom<int> m_tickets;
        private readonly Atom<int> m_spinGoldFeeIndex;
        private readonly Atom<int> m_spinTicketsFeeIndex;
        private readonly Atom<string> m_activeKnife;
        private readonly Atom<string[]> m_knives;
        private readonly Atom<string[]> m_knifeSets;
        private readonly Atom<string[]> m_revealedKnives;
        private readonly Atom<string[]> m_revealedKnifeSets;

        public LocalAccount(LocalAccountSettings settings)
        {           
            // Each atom is bound to m_storage under its own short key, with the settings value as
            // its default. Best score starts at 0 rather than from settings.
            m_bestScore = AtomStorage.IntValue(m_storage, "best", 0);           
            m_gold = AtomStorage.IntValue(m_storage, "gold", settings.m_initialGold);
            m_tickets = AtomStorage.IntValue(m_storage, "tickets", settings.m_iitialTickets);
            m_spinGoldFeeIndex = AtomStorage.IntValue(m_storage, "sg", settings.m_initialSpinGoldFeeIndex);
            m_spinTicketsFeeIndex = AtomStorage.IntValue(m_storage, "st", settings.m_initialSpinTicketFeeIndex);
            m_activeKnife = AtomStorage.StringValue(m_storage, "ak", settings.m_initialActiveKnife);
            m_knives = AtomStorage.StringArrayValue(m_storage, "k", settings.m_initialKnives);
            m_revealedKnives = AtomStorage.StringArrayValue(m_storage, "rk", settings.m_initialRevealedKnives);
            m_knifeSets = AtomStorage.StringArrayValue(m_storage, "ks", settings.m_initialKnifeSets);
            m_revealedKnifeSets = AtomStorage.StringArrayValue(m_storage, "rks", settings.m_initialRevealedKnifeSets);

            // The fees are derived atoms that read the fee index atoms, so advancing an index in
            // SpinRoulette changes the fee reported here and the value later passed to
            // UpdateItemsAmounts.
            spinGoldFee = Atom.Func(() => m_roulette.GetGoldFee(m_spinGoldFeeIndex.value));
            spinTicketsFee = Atom.Func(() => m_roulette.GetTicketFee(m_spinTicketsFeeIndex.value));

            // Before any spin, item amounts are set from the current gold fee and knife items with
            // nothing left to drop are disabled. SpinRoulette repeats both steps after paying a
            // reward.
            m_roulette.UpdateItemsAmounts(spinGoldFee.value);
            DisableRevealedCategories();
        }

        public IAtom<int> bestScore { get { return m_bestScore; } }
        public IAtom<int> gold { get { return m_gold; } }
        public IAtom<int> tickets { get { return m_tickets; } }
        public IAtom<string> activeKnife { get { return m_activeKnife; } }
        public IAtom<string[]> knifeSets { get { return m_knifeSets; } }
        public IAtom<string[]> knives { get { return m_knives; } }
        public IAtom<string[]> revealedKnives { get { return m_revealedKnives; } }
        public IAtom<string[]> revealedKnifeSets { get { return m_revealedKnifeSets; } }
        public IAtom<int> spinGoldFee { get; private set; }
        public IAtom<int> spinTicketsFee { get; private set; }

        /// <summary>
        /// Makes an owned knife the active one. An unowned key throws ArgumentException inside the
        /// run body and leaves the active knife as it was.
        /// </summary>
        public Future ActivateKnife(string knife)
        {
            return Future.Run(() =>
            {
                if (!knives.value.Contains(knife))
                {
                    throw new ArgumentException();
                }
                m_log.DebugFormat("ActivateKnife: {0}", knife);
                m_activeKnife.value = knife;
            });
        }

        /// <summary>
        /// Gives a knife outside the roulette and then calls Save. An already owned knife changes
        /// nothing; a new one may complete a set through CheckSets.
        /// </summary>
        public Future GrantKnife(string knife)
        {
            return Future.Run(() =>
            {
                m_log.DebugFormat("Grant knife: {0}", knife);
                AddKnife(knife);

                m_storage.Save();
            });
        }

        /// <summary>
        /// Adds the amount to tickets and then calls Save.
        /// </summary>
        public Future GrantTickets(int amount)
        {
            return Future.Run(() =>
            {
                m_log.DebugFormat("Grant tickets: {0}", amount);
                AddTicket(amount);

                m_storage.Save();
            });
        }

        /// <summary>
        /// Marks an owned knife as shown. An unowned key throws InvalidOperationException, and an
        /// already revealed one returns with no change. Union appends the key after the existing
        /// ones.
        /// </summary>
        public Future RevealKnife(string knife)
        {
            return Future.Run(() =>
            {
                if (!knives.value.Contains(knife))
                {
                    throw new InvalidOperationException();
                }
                if (revealedKnives.value.Contains(knife))
                {
                    return;
                }
                m_log.DebugFormat("RevealKnife: {0}", knife);
                m_revealedKnives.value = revealedKnives.value.Union(new[] { knife }).ToArray();
            });
        }

        /// <summary>
        /// Reveals a set once and pays its award at that moment; a second call returns early, so
        /// each set pays only once. The award type picks gold, tickets or a knife, and any other
        /// type pays nothing. A knife award goes through AddKnife and may complete further sets.
        /// </summary>
        public Future RevealKnifeSet(string knifeSet)
        {
            return Future.Run(() =>
            {
                if (revealedKnifeSets.value.Contains(knifeSet))
                {
                    return;
                }
                m_log.DebugFormat("RevealKnifeSet: {0}", knifeSet);
                m_revealedKnifeSets.value = revealedKnifeSets.value.Union(new[] { knifeSet }).ToArray();

                Assets.game.model.knifeSet.KnifeSetDef knifeSetDef = m_knifeSetsRepo.GetKnifeSet(knifeSet);
                switch (knifeSetDef.award.type)
                {
                    case "gold":
                        AddGold(knifeSetDef.award.amount);
                        break;
                    case "ticket":
                        AddTicket(knifeSetDef.award.amount);
                        break;
                    case "knife":
                        AddKnife(knifeSetDef.award.knife);
                        break;
                }
            });
        }

        /// <summary>
        /// Adds the gold and keeps the higher of the stored and new score: a best of 120 stays 120
        /// after a score of 90, and a score of 150 raises it to 150.
        /// </summary>
        public Future GiveFlipReward(int gold, int score)
        {
            return Future.Run(() =>
            {
                m_log.DebugFormat("GiveFlipReward: gold={0}, score={1}", gold, score);
                AddGold(gold);
                m_bestScore.value = Math.Max(m_bestScore.value, score);
            });
        }

        public Future GiveGoldReward(int gold)
        {
            return Future.Run(() =>
            {
                m_log.DebugFormat("GiveReward: gold={0}", gold);
                AddGold(gold);
            });
        }

        /// <summary>
        /// DisableRevealedCategories runs synchronously before the future starts. The reward is
        /// chosen in the first step and paid in the second; the last step hands the SpinReward to
        /// the caller.
        /// </summary>
        public Future<SpinReward> SpinRoulette(SpinType spinType, Action onFeeTaked = null)
        {
            DisableRevealedCategories();
            return Future.Run(() =>
            {
                SpinData res = new SpinData();
                res.spinType = spinType == SpinType.Gold ? "gold" : "ticket";

                m_log.DebugFormat("SpinRoulette: type={0}", spinType);
                // The fee is taken first, so a short balance throws InvalidOperationException
                // before onFeeTaked runs, before the fee step moves and before the roulette spins.
                // Any SpinType other than Gold or Tickets throws ArgumentException.
                if (spinType == SpinType.Gold)
                {
                    TakeGold(spinGoldFee.value);
                }
                else if (spinType == SpinType.Tickets)
                {
                    TakeTicket(spinTicketsFee.value);
                }
                else
                {
                    throw new ArgumentException();
                }

                if (onFeeTaked != null)
                {
                    onFeeTaked();
                }

                if (spinType == SpinType.Gold)
                {
                    // The step rises by one and stops at the last entry: with four gold fees,
                    // index 2 becomes 3 and 3 stays 3, so later spins keep paying the top fee.
                    m_spinGoldFeeIndex.value = Math.Min(m_spinGoldFeeIndex.value + 1, m_roulette.def.goldFee.Length - 1);
                }
                if (spinType == SpinType.Tickets)
                {
                    m_spinTicketsFeeIndex.value = Math.Min(m_spinTicketsFeeIndex.value + 1, m_roulette.def.ticketsFee.Length - 1);
                }

                Assets.game.logic.roulette.RouletteItem rouletteAward = m_roulette.Spin();
                switch (rouletteAward.type)
                {
                    case "knife":
                        // A knife award names a rarity. The switcher picks one key among the
                        // droppable knives of that rarity the player doesn't own yet, and the
                        // reward carries the key from the repo's definition of that knife.
                        Assets.game.model.knife.KnifeRarity knifeRarity = Assets.game.model.knife.KnifeUtils.GetRarity(rouletteAward.knifeRarity);
                        string[] knives = GetDroppableKnives(knifeRarity).ToArray();
                        string knife = m_knifeSwitcher.Switch(knives);
                        Assets.game.model.knife.KnifeDef knifeDef = m_knivesRepo.GetKnife(knife);
                        res.reward = new SpinReward("knife", 0, knifeDef.key);
                        break;
                    case "gold":
                        // Get is called once and its result is stored, so the same number is both
                        // reported and paid.
                        int goldAmount = rouletteAward.amount.Get();
                        res.reward = new SpinReward("gold", goldAmount, null);
                        break;
                    case "ticket":
                        int ticketAmount = rouletteAward.amount.Get();
                        res.reward = new SpinReward("ticket", ticketAmount, null);
                        break;
                    default:
                        throw new Exception("Unknown award type " + rouletteAward.type);
                }

                m_log.DebugFormat("SpinReward: {0}", res.reward);
                return res;
            })
            .Then((SpinData spinData) =>
            {
                // Pays the reward chosen in the previous step: gold and ticket amounts are added,
                // and a knife goes through AddKnife.
                switch (spinData.reward.type)
                {
                    case "knife":
                        AddKnife(spinData.reward.knife);
                        break;
                    case "gold":
                        AddGold(spinData.reward.amount);
                        break;
                    case "ticket":
                        AddTicket(spinData.reward.amount);
                        break;
                    default:
                        throw new ArgumentException();
                }

                // Amounts are rescaled to the new, possibly higher gold fee. Knife items whose
                // last unowned knife was just won are disabled before the state is saved.
                m_roulette.UpdateItemsAmounts(spinGoldFee.value);
                DisableRevealedCategories();

                m_storage.Save();
            })
            .Then((SpinData data) => Future.Value(data.reward));
        }

        /// <summary>
        /// Carries the spin's type label and chosen reward from the first step of SpinRoulette to
        /// the later ones.
        /// </summary>
        private class SpinData
        {
            public string spinType;
            public SpinReward reward;
        }

        /// <summary>
        /// Keys of knives that are droppable from the roulette, of the given rarity, and for which
        /// HasKnife returns false. The LINQ query is deferred, so each enumeration reads ownership
        /// at that moment.
        /// </summary>
        private IEnumerable<string> GetDroppableKnives(Assets.game.model.knife.KnifeRarity knifeRarity)
        {
            return m_knivesRepo.GetKnives()
                .Where(k => k.droppableFromRoulette)
                .Where(k => k.rarity == knifeRarity)
                .Where(k => !this.HasKnife(k.key))
                .Select(k => k.key);
        }

        /// <summary>
        /// Walks knife categories only. An enabled item is disabled when no knife of its rarity can
        /// still drop. A category is disabled once all its items are, which includes a category
        /// with no items, because All is true on an empty sequence.
        /// </summary>
        private void DisableRevealedCategories()
        {
            foreach (Assets.game.logic.roulette.RouletteCategory category in m_roulette.GetCategories())
            {
                if (category.type != "knife")
                {
                    continue;
                }
                foreach (Assets.game.logic.roulette.RouletteItem rouletteItem in m_roulette.GetItems(category))
                {
                    if (rouletteItem.disabled)
                    {
                        continue;
                    }
                    if (!GetDroppableKnives(Assets.game.model.knife.KnifeUtils.GetRarity(rouletteItem.knifeRarity)).Any())
                    {
                        m_log.DebugFormat("DisableRouletteItem: {0}", rouletteItem.name);
                        rouletteItem.Disable();
                    }
                }

                if (m_roulette.GetItems(category).All(o => o.disabled))
                {
                    m_log.DebugFormat("DisableRouletteCategory: {0}", category.name);
                    category.Disable();
                }
            }
        }

        /// <summary>
        /// Checks before subtracting: gold 40 with an amount of 50 throws and stays 40, while gold
        /// 60 becomes 10.
        /// </summary>
        private void TakeGold(int amount)
        {
            if (m_gold.value < amount)
            {
                throw new InvalidOperationException();
            }
            m_gold.value -= amount;
        }

        /// <summary>
        /// Same check as TakeGold, applied to tickets.
        /// </summary>
        private void TakeTicket(int amount)
        {
            if (m_tickets.value < amount)
            {
                throw new InvalidOperationException();
            }
            m_tickets.value -= amount;
        }

        private void AddGold(int amount)
        {
            m_gold.value += amount;
        }

        private void AddTicket(int amount)
        {
            m_tickets.value += amount;
        }

        /// <summary>
        /// Union drops duplicates and keeps the existing order, appending the new key. CheckSets
        /// runs only when a knife was actually added.
        /// </summary>
        private void AddKnife(string knife)
        {
            if (m_knives.value.Any(k => k == knife))
            {
                // уже есть
                return;
            }
            m_knives.value = m_knives.value.Union(new[] { knife }).ToArray();
            CheckSets();
        }

        /// <summary>
        /// Records every set not yet owned whose knives are all owned; a set with an empty knife
        /// list counts as complete, because All is true on empty input. Recording neither reveals
        /// the set nor pays its award; that happens in RevealKnifeSet.
        /// </summary>
        private void CheckSets()
        {
            Assets.game.model.knifeSet.KnifeSetDef[] knifeSetDefs = m_knifeSetsRepo.GetKnifeSets();
            foreach (Assets.game.model.knifeSet.KnifeSetDef knifeSetDef in knifeSetDefs)
            {
                if (knifeSets.value.Any(s => s == knifeSetDef.key))
                {
                    continue;
                }
                if (knifeSetDef.knives.All(setKnife => knives.value.Any(k => k == setKnife)))
                {
                    AddKnifeSet(knifeSetDef.key);
                }
            }
        }

        /// <summary>
        /// Appends a set key unless it is present. Its one caller, CheckSets, already skips owned
        /// sets.
        /// </summary>
        private void AddKnifeSet(string knifeSet)
        {
            if (m_knifeSets.value.Any(s => s == knifeSet))
            {
                // уже есть
                return;
            }
            m_knifeSets.value = m_knifeSets.value.Union(new[] { knifeSet }).ToArray();
        }
    }
}
