/*
 * A popup scene that shows one knife at a time from the list in its props. The current index is an
 * atom, and the current knife definition is derived from it through the knives repo, so changing
 * the index updates every derived field of the view model. Select, buy and the skill popup all act
 * on the knife currently shown. The view is hidden on pause and shown again on resume.
 */
using System;
using System.Linq;
using Assets.game.logic.account;
using Assets.game.model.knife;
using Assets.game.views.collectionDetails;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.knifeDetails
{
    class KnifeDetailsScene : AppSceneBase<IRouter>
    {
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly CodeWriter.Purchasing.IStore m_store = Locator.Resolve<CodeWriter.Purchasing.IStore>();
        private readonly logic.knivesRepo.KnivesRepo m_knivesRepo = Locator.Resolve<logic.knivesRepo.KnivesRepo>();

        private readonly CollectionDetailsView m_view;
        private Atom<int> m_currentKnifeIndex;
        private Atom<KnifeDef> m_currentKnifeDef;
        private KnifeDef def { get { return m_currentKnifeDef.value; } }
        private int index { get { return m_currentKnifeIndex.value; } set { m_currentKnifeIndex.value = value; } }

        public KnifeDetailsScene(IRouter router, KnifeDetailsProps props)
            : base(router)
        {
            m_currentKnifeIndex = Atom.Value(props.currentKnifeIndex);
            // Looks up props.knives at the current index each time the index atom changes.
            m_currentKnifeDef = Atom.Func(() => m_knivesRepo.GetKnife(props.knives[m_currentKnifeIndex.value]));

            var model = CreateModel(props);
            m_view = UIViews.Resolve<CollectionDetailsView, ICollectionDetailsModel>(Defines.UI.CollectionDetails, model, UIRoots.popup);
            m_view.Show();
        }

        protected override void OnDrop()
        {
            base.OnDrop();
            m_view.HideAndDrop();
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_view.Hide();
        }

        protected override void OnResume()
        {
            base.OnResume();
            m_view.Show();
        }

        /// <summary>
        /// Each field reads index or def, so all of them follow the current knife. With three
        /// knives, isLast holds at index 2. speeds holds one flag per mode in
        /// KnifeUtils.AllKnifeModes, true where the knife supports that mode.
        /// </summary>
        private ICollectionDetailsModel CreateModel(KnifeDetailsProps props)
        {
            return new CollectionDetailsModel()
            {
                isFirst = Atom.Func(() => index == 0),
                isLast = Atom.Func(() => index == props.knives.Length - 1),
                knife = Atom.Func(() => def.key),
                knifeRarity = Atom.Func(() => def.rarity.GetRarityKey()),
                knifeSprite = Atom.Func(() => m_resources.LoadSpriteFromPrefab(def.prefab)),
                price = Atom.Func(() => m_store.GetProductPrice(def.key)),
                revealed = Atom.Func(() => m_account.HasKnife(def.key)),
                selected = Atom.Func(() => m_account.activeKnife.value == def.key),
                speeds = Atom.Func(() => 
                    KnifeUtils.AllKnifeModes.Select(m => def.modes.Contains(m)).ToArray()
                ),
                skillIcon = Atom.Func(() => def.skillIcon != null ? m_resources.Load<Sprite>(def.skillIcon) : null),

                onNext = () => m_currentKnifeIndex.value++,
                onPrev = () => m_currentKnifeIndex.value--,
                onClose = () => router.RouteBack(),
                onSelect = () => 
                {
                    // Callbacks are optional; when one is null, the button does nothing.
                    if (props.onSelectClick != null) props.onSelectClick(m_currentKnifeDef.value);
                },
                onBuy = () =>
                {
                    if (props.onBuyClick != null) props.onBuyClick(m_currentKnifeDef.value);
                },
                onSkill = () =>
                {
                    var title = Localization.Localize("SKILL_POPUP_TITLE");
                    var ok = Localization.Localize("SKILL_POPUP_OK");
                    // The knife's skillTooltip is used as a localization key for the popup body.
                    var desc = Localization.Localize(m_currentKnifeDef.value.skillTooltip);
                    router.Alert(title, desc, cancellable: true, negative: ok);
                }
            };
        }
    }
}
