/*
 * Roulette contracts: the screen model exposes fees, roll interactability and an ad-roll flag,
 * with gold and ticket play handlers; the roller raises roll, is told when a roll begins and ends,
 * hands out the last won item or a random one, and takes items back through ReuseModel.
 */
using System;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.roulette {
	public interface IRouletteModel {

        IRouletteRollerModel roller {get;}
        IAtom<bool> canAdsRoll {get;}
        IAtom<string> goldFee {get;}
        IAtom<string> ticketFee {get;}
        IAtom<bool> goldRollInteractable {get;}
        IAtom<bool> ticketRollInteractable {get;}

        void OnGoldPlay();
        void OnTicketPlay();
    }

	public interface IRouletteRollerModel{

        event Action roll;
        void OnRollBegin();
        void OnRollEnd();
        IRouletteRollerItemModel GetLastWinnedItem();
        IRouletteRollerItemModel GetRandomItem();
        void ReuseModel(IRouletteRollerItemModel model);
    }

    public interface IRouletteRollerItemModel {
        
        IAtom<string> type {get;}
        IAtom<string> amount {get;}
        IAtom<string> knifeRarity {get;}
        IAtom<Sprite> knifeSprite {get;}
    }
}
