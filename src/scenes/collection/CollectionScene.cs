/*
 * Builds the knife collection screen and reacts to its clicks. The constructor derives three knife
 * lists from the account and the knife repository: owned knives with the newest first, hidden
 * knives that are collectable but not yet owned, and their union. It then builds a tree of view
 * models (page, panels, items) whose values are Atom.Func lambdas reading those lists and the
 * account. Most of these models are cached, so rebuilding a list hands the view the same instances
 * again. Clicks open knife details, activate a knife, run a store purchase that then grants the
 * knife, or claim a completed set's award.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeWriter.Async;
using CodeWriter.Analytics;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using CodeWriter.Purchasing;
using Assets.game.logic.account;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.logic.knivesRepo;
using Assets.game.model.knife;
using Assets.game.model.knifeSet;
using Assets.game.views.collection;
using Assets.game.scenes.knifeDetails;

namespace Assets.game.scenes.collection
{
    class CollectionScene : AppSceneBase<ICollectionRouter> {
        public CollectionScene(ICollectionRouter router) : base(router) {
            // Owned keys are reversed before lookup, so the knife added to the account last is
            // listed first.
            m_revealedKnives = Atom.Func(() =>
                (from o in m_account.knives.value.Reverse() select m_knivesRepo.GetKnife(o))
                .ToArray()
            );
            // A knife is hidden only if its definition is marked visibleInCollection and the
            // account does not own it.
            m_hiddenKnives = Atom.Func(() =>
                (from o in m_knivesRepo.GetKnives() where o.visibleInCollection where !m_account.HasKnife(o.key) select o)
                .ToArray()
            );
            // Union keeps the owned knives first, then the hidden ones, in their original order,
            // and drops any duplicate. This is the list the detail view pages through from the
            // knives page.
            m_allKnives = Atom.Func(() =>
                (m_revealedKnives.value.Union(m_hiddenKnives.value)).ToArray()
            );

            // The model is built only after the three atoms are assigned, because its lambdas read
            // them. The service fields are already set here, since field initializers run before
            // this body.
            var model = CreateCollectionModel();
            m_view = UIViews.Resolve<CollectionView, ICollectionViewModel>(Defines.UI.Collection, model, UIRoots.menu);
            m_view.Show();
        }

        protected override bool? backButtonVisible {
            get { return true; }
        }

        protected override bool? ticketsVisible {
            get { return true; }
        }

        protected override bool? goldVisible {
            get { return true; }
        }

        /// <summary>
        /// The base class runs first; the view is then hidden and released for good, unlike
        /// OnPause, which only hides it.
        /// </summary>
        protected override void OnDrop() {
            base.OnDrop();
            m_view.HideAndDrop();
        }

        protected override void OnPause() {
            base.OnPause();
            m_view.Hide();
        }

        protected override void OnResume() {
            base.OnResume();
            m_view.Show();
        }

        ICollectionViewModel CreateCollectionModel() {
            // The badge counts owned knives the player has not yet opened: 5 owned with 3 revealed
            // gives 2. LocalizeCounter turns 0 into an empty string, so the badge text is blank.
            var newKnivesCount = Atom.Func(() => m_account.knives.value.Length - m_account.revealedKnives.value.Length);
            var newKnifeSetsCount = Atom.Func(() => m_account.knifeSets.value.Length - m_account.revealedKnifeSets.value.Length);
            return new CollectionViewModel {
                knives = CreateKnivesListPageModel(),
                sets = CreateKnivesSetsPageModel(),
                newKnives = Atom.Func(() => LocalizeCounter(newKnivesCount.value)),
                newKnifeSets = Atom.Func(() => LocalizeCounter(newKnifeSetsCount.value)),
            };
        }

        ICollectionKnivesViewModel CreateKnivesListPageModel() {
            // The page model is created once. Its panels list holds the hidden panel only while at
            // least one hidden knife exists, and both panels come from their own caches.
            return FromCacheOrNew(ref m_knivesListPageModelCache, () => new CollectionKnivesViewModel {
                panels = Atom.Func(() => m_hiddenKnives.value.Any()
                    ? new[] { CreateRevealedKnivesPanelModel(), CreateHiddenKnivesPanelModel() }
                    : new[] { CreateRevealedKnivesPanelModel() }
                )
            });
        }

        ICollectionSetsViewModel CreateKnivesSetsPageModel() {
            // Sets are sorted by an ascending key. A completed set whose award is not yet claimed
            // gets -1 and comes first. An unclaimed, incomplete set gets its count of missing
            // knives, so a set of 5 with 3 owned scores 2. A set whose award is claimed gets 1000
            // and comes last.
            return FromCacheOrNew(ref m_knivesSetsPageModelCache, () => new CollectionSetsViewModel {
                panels = Atom.Func(() => (
                    from s in m_knifeSetsRepo.GetKnifeSets()
                    orderby (m_account.HasRevealedKnifeSet(s.key)
                            ? 1000
                            : m_account.HasKnifeSet(s.key)
                            ? -1
                            : s.knives.Length - s.knives.Count(o => m_account.HasKnife(o)))
                    select CreateSetPanelModel(s)
                ).ToArray())
            });
        }

        ICollectionPanelViewModel CreateRevealedKnivesPanelModel() {
            return FromCacheOrNew(ref m_revealedKnivesPanelModelCache, () => new CollectionPanelViewModel {
                key = "REVEALED KNIVES",
                title = Atom.Func(() => "COLLETION_YOUR_KNIVES".Localize()),
                revealed = Atom.Func(() => true),
                revealedTitle = Atom.Func(() => {
                    // Found counts every owned knife, and total counts every knife in the
                    // repository, including those not visible in the collection.
                    var found = m_account.knives.value.Length;
                    var total = m_knivesRepo.GetKnives().Length;
                    return "COLLECTION_FOUND_PROGRESS".Localize("found", found, "total", total);
                }),
                items = Atom.Func(() =>
                    (from def in m_revealedKnives.value select CreateListKnifeItemModel(def))
                    .ToArray()
                ),
            });
        }

        ICollectionPanelViewModel CreateHiddenKnivesPanelModel() {
            return FromCacheOrNew(ref m_hiddenKnivesPanelModelCache, () => new CollectionPanelViewModel {
                key = "HIDDEN KNIVES",
                title = Atom.Func(() => "TO_BE_FOUND".Localize()),
                revealed = Atom.Func(() => false),
                revealedTitle = Atom.Func(() => {
                    // Only Common, Rare and Epic hidden knives are counted; any other rarity shows
                    // in the items but not in this text.
                    var common = m_hiddenKnives.value.Where(o => o.rarity == KnifeRarity.Common).Count();
                    var rare = m_hiddenKnives.value.Where(o => o.rarity == KnifeRarity.Rare).Count();
                    var epic = m_hiddenKnives.value.Where(o => o.rarity == KnifeRarity.Epic).Count();
                    return "TO_BE_FOUND_KNIVES".Localize("common", common, "rare", rare, "epic", epic);
                }),
                items = Atom.Func(() =>
                    (from def in m_hiddenKnives.value select CreateListKnifeItemModel(def))
                    .ToArray()
                ),
            });
        }

        ICollectionPanelViewModel CreateSetPanelModel(KnifeSetDef knifeSetDef) {
            // One panel model per set definition, kept for the life of the scene.
            return FromCacheOrNew(m_knivesSetsModelsCache, knifeSetDef, def => {
                var revealedCount = Atom.Func(() => def.knives.Count(o => m_account.HasKnife(o)));
                var totalCount = Atom.Func(() => def.knives.Length);
                return new CollectionPanelViewModel {
                    key = "KNIVES SET " + def.name,
                    title = Atom.Func(() => def.name.Localize()),
                    revealed = Atom.Func(() => m_account.HasRevealedKnifeSet(def.key)),
                    revealedTitle = Atom.Func(() => {
                        // A completed set reads as found. Otherwise it shows progress, such as 3
                        // of 5.
                        var allRevealed = m_account.HasKnifeSet(def.key);
                        return allRevealed
                            ? "COLLECTION_FOUND".Localize()
                            : "COLLECTION_FOUND_PROGRESS".Localize("found", revealedCount.value, "total", totalCount.value);
                    }),
                    items = Atom.Func(() => {
                        // The set's knives come first and the award item last. The award is the
                        // unlocked form once the set has been claimed, and the grab button form
                        // until then.
                        var items =
                            (from o in (from k in def.knives select m_knivesRepo.GetKnife(k)) select CreateSetKnifeItemModel(o)).Union(new[] {
                                m_account.HasRevealedKnifeSet(def.key) ? CreateSetUnlockedAwardItemModel(def) : CreateSetLockedAwardItemModel(def)
                            });
                        return items.ToArray();
                    }),
                };
            });
        }

        /// <summary>
        /// An award knife opens details on a one-item list, so the viewer cannot page to other
        /// knives from it.
        /// </summary>
        ICollectionKnifeViewModel CreateAwardKnifeItemModel(KnifeDef knifeDef) {
            var model = CreateKnifeItemModelInternal(knifeDef, m_awardKnivesModelsCache);
            model.onOpenClick = () => ShowKnife(new[] { knifeDef.key }, 0);
            return model;
        }

        CollectionKnifeViewModel CreateKnifeItemModelInternal(KnifeDef knifeDef, Dictionary<KnifeDef, CollectionKnifeViewModel> cache) {
            // The list, set and award views each keep their own cache of knife item models, so
            // the onOpenClick a caller below sets holds only where that model appears.
            return FromCacheOrNew(cache, knifeDef, def => new CollectionKnifeViewModel {
                key = def.key,
                price = Atom.Func(() => m_store.HasProduct(def.key) ? "KNIFE_RESTORE".Localize() : m_store.GetProductPrice(def.key)),
                active = Atom.Func(() => m_account.activeKnife.value == def.key),
                revealed = Atom.Func(() => m_account.HasKnife(def.key)),
                canBuy = Atom.Func(() => !m_account.HasKnife(def.key)),
                rarity = Atom.Func(() => def.rarity.GetRarityKey()),
                speeds = Atom.Func(() => def.modes.Select(m => (int)m).ToArray()),
                sprite = Atom.Func(() => m_resources.LoadSpriteFromPrefab(def.prefab)),
                isNew = Atom.Func(() => m_account.HasKnife(def.key) && !m_account.HasRevealedKnife(def.key)),
                skillIcon = Atom.Func(() => def.skillIcon != null ? m_resources.Load<UnityEngine.Sprite>(def.skillIcon) : null),
                onOpenClick = null,
                onSelectClick = () => SelectKnife(def),
                onBuyClick = () => BuyKnife(def),
            });
        }

        ICollectionItemViewModel CreateListKnifeItemModel(KnifeDef def) {
            var model = CreateKnifeItemModelInternal(def, m_knivesModelsCache);
            model.onOpenClick = () => ShowKnifeInAll(def);
            return model;
        }

        ICollectionItemViewModel CreateSetKnifeItemModel(KnifeDef def) {
            var model = CreateKnifeItemModelInternal(def, m_setKnivesModelsCache);
            model.onOpenClick = () => ShowKnifeInSet(def);
            return model;
        }

        /// <summary>
        /// Gold and ticket awards get a fresh currency model on each call. A knife award reuses the
        /// cached award knife model. Any other award type throws, which stops the set's items from
        /// being built.
        /// </summary>
        ICollectionItemViewModel CreateSetUnlockedAwardItemModel(KnifeSetDef def) {
            switch(def.award.type) {
                case "gold":
                case "ticket":
                    return new CollectionCurrencyViewModel {
                        key = "CURRENCY BONUS type " + def.award.type + " amount " + def.award.amount,
                        amount = Atom.Value(def.award.amount),
                        type = Atom.Value(def.award.type),
                    };
                case "knife": {
                    var knifeDef = m_knivesRepo.GetKnife(def.award.knife);
                    return CreateAwardKnifeItemModel(knifeDef);
                }
                default:
                    throw new ArgumentException("Unknown set award type " + def.award.type);
            }
        }

        /// <summary>
        /// The bonus counts as revealed once the account holds the whole set. Grabbing it claims
        /// the set, after which CreateSetPanelModel shows the unlocked award instead.
        /// </summary>
        ICollectionItemViewModel CreateSetLockedAwardItemModel(KnifeSetDef def) {
            return new CollectionBonusViewModel {
                key = "LOCKED BONUS",
                revealed = Atom.Func(() => m_account.HasKnifeSet(def.key)),
                onGrabClick = () => GrabKnifeSetAward(def),
                onInfoClick = () => router.Alert("COLLECTIONBONUS_TITLE".Localize(), "COLLECTIONBONUS_DESC".Localize(), true, "COLLECTIONBONUS_OK".Localize(), null),
            };
        }

        /// <summary>
        /// The factory runs only on a cache miss, so each key is built at most once. Later calls
        /// return the stored value even if the account has changed since, which is why the models
        /// hold lambdas rather than fixed values.
        /// </summary>
        static T FromCacheOrNew<TKey, T>(Dictionary<TKey, T> cache, TKey key, Func<TKey, T> factory) {
            T value;
            if (!cache.TryGetValue(key, out value)) {
                value = factory(key);
                cache.Add(key, value);
            }
            return value;
        }

        /// <summary>
        /// The cached field is assigned through the ref inside the expression. A factory that
        /// returned null would run again on the next call.
        /// </summary>
        static T FromCacheOrNew<T>(ref T cache, Func<T> factory) {
            return (cache != null) ? cache : (cache = factory());
        }

        /// <summary>
        /// Zero maps to an empty string so that no counter is shown; other counts print as digits.
        /// </summary>
        static string LocalizeCounter(int count) {
            return count == 0 ? string.Empty : count.ToString();
        }

        /// <summary>
        /// The index is looked up in the same key list passed to ShowKnife, so the detail view
        /// opens at this knife and can page through owned and hidden knives.
        /// </summary>
        void ShowKnifeInAll(KnifeDef def) {
            var knives = (from o in m_allKnives.value select o.key).ToArray();
            var index = Array.IndexOf(knives, def.key);
            ShowKnife(knives, index);
        }

        void ShowKnifeInSet(KnifeDef def) {
            // Only the first set containing the knife is used, so a knife in several sets always
            // pages within that one. First throws if no set contains the key.
            var knives = (from s in m_knifeSetsRepo.GetKnifeSets() where s.knives.Contains(def.key) select s.knives).First();
            var index = Array.IndexOf(knives, def.key);
            ShowKnife(knives, index);
        }

        /// <summary>
        /// A knife is marked revealed only when it is owned and not yet revealed; this clears its
        /// isNew flag and lowers the new knives counter.
        /// </summary>
        void TryRevealKnife(KnifeDef knifeDef) {
            if (m_account.HasKnife(knifeDef.key) && !m_account.HasRevealedKnife(knifeDef.key)) {
                m_account.RevealKnife(knifeDef.key);
            }
        }

        /// <summary>
        /// The opened knife is revealed before the details screen shows. The details screen
        /// receives the same select and buy handlers that the list items use.
        /// </summary>
        void ShowKnife(string[] knives, int index) {
            var knifeDef = m_knivesRepo.GetKnife(knives[index]);
            TryRevealKnife(knifeDef);
            router.ShowKnifeDetails(new KnifeDetailsProps(knives, index) {
                onSelectClick = SelectKnife,
                onBuyClick = BuyKnife,
            });
        }

        /// <summary>
        /// Selecting also reveals the knife, so activating a new knife clears its new mark.
        /// </summary>
        void SelectKnife(KnifeDef knifeDef) {
            TryRevealKnife(knifeDef);
            m_account.ActivateKnife(knifeDef.key);
        }

        /// <summary>
        /// Each step runs after the previous one: buy in the store, grant the knife, log the
        /// analytics event, then show the purchase screen. A cancelled purchase raises
        /// OperationCanceledException, which is caught with no action; other exceptions are not
        /// caught here.
        /// </summary>
        void BuyKnife(KnifeDef knifeDef) {
            Future.Value()
                .Then(() => m_store.BuyProduct(knifeDef.key))
                .Then(() => m_account.GrantKnife(knifeDef.key))
                .Then(() => m_analytics.TrackEvent(
                    Defines.Analytics.BuyKnife,
                    "key", knifeDef.key,
                    "rarity", knifeDef.rarity.GetRarityKey()
                ))
                .Then(() => router.OpenStoreGrab(
                    "GREAT_PURCHASE".Localize(),
                    0,
                    "knife",
                    knifeDef.key
                ))
                .Catch((OperationCanceledException ex) => { })
            ;
        }

        /// <summary>
        /// The set is claimed first, so the set's panel flips to revealed and moves to the end of
        /// the sort. The award's amount, type and knife go to the grab screen as stored.
        /// </summary>
        void GrabKnifeSetAward(KnifeSetDef knifeSetDef) {
            m_account.RevealKnifeSet(knifeSetDef.key);
            var title = "YOUR_AWARD".Localize();
            var amount = knifeSetDef.award.amount;
            var type = knifeSetDef.award.type;
            var knife = knifeSetDef.award.knife;
            router.OpenStoreGrab(title, amount, type, knife);
        }

        /// <summary>
        /// The services are resolved from the Locator when the scene is constructed, before the
        /// constructor body runs.
        /// </summary>
        readonly KnifeSetsRepo m_knifeSetsRepo = Locator.Resolve<KnifeSetsRepo>();
        readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        readonly IAccount m_account = Locator.Resolve<IAccount>();
        readonly IStore m_store = Locator.Resolve<IStore>();

        /// <summary>
        /// These are empty until the matching Create method first runs, and then stay set for the
        /// scene's lifetime.
        /// </summary>
        ICollectionKnivesViewModel m_knivesListPageModelCache;
        ICollectionSetsViewModel m_knivesSetsPageModelCache;
        ICollectionPanelViewModel m_revealedKnivesPanelModelCache;
        ICollectionPanelViewModel m_hiddenKnivesPanelModelCache;

        readonly CollectionView m_view;

        /// <summary>
        /// The list, set and award item caches are kept separate so that each instance keeps the
        /// onOpenClick suited to where it appears.
        /// </summary>
        readonly Dictionary<KnifeDef, CollectionKnifeViewModel> m_knivesModelsCache = new Dictionary<KnifeDef, CollectionKnifeViewModel>();
        readonly Dictionary<KnifeDef, CollectionKnifeViewModel> m_setKnivesModelsCache = new Dictionary<KnifeDef, CollectionKnifeViewModel>();
        readonly Dictionary<KnifeDef, CollectionKnifeViewModel> m_awardKnivesModelsCache = new Dictionary<KnifeDef, CollectionKnifeViewModel>();
        readonly Dictionary<KnifeSetDef, ICollectionPanelViewModel> m_knivesSetsModelsCache = new Dictionary<KnifeSetDef, ICollectionPanelViewModel>();

        /// <summary>
        /// These are assigned once in the constructor; every panel and navigation method reads them
        /// through .value.
        /// </summary>
        Atom<KnifeDef[]> m_revealedKnives;
        Atom<KnifeDef[]> m_hiddenKnives;
        Atom<KnifeDef[]> m_allKnives;
    }
}
