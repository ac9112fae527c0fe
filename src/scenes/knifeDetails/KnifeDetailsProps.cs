/*
 * Input for the knife details scene: knife keys, the index to start at, and optional buy and
 * select callbacks that receive the definition of the knife currently shown.
 */
using System;
using Assets.game.model.knife;
using UnityEngine;

namespace Assets.game.scenes.knifeDetails
{
    public class KnifeDetailsProps
    {
        public readonly string[] knives;
        public readonly int currentKnifeIndex;
        public Action<KnifeDef> onBuyClick;
        public Action<KnifeDef> onSelectClick;

        /// <summary>
        /// A single knife gives a one-item list at index 0, so the scene reports it as both first
        /// and last.
        /// </summary>
        public KnifeDetailsProps(string knife)
        {
            this.knives = new[] { knife };
            this.currentKnifeIndex = 0;
        }

        public KnifeDetailsProps(string[] knives, int currentIndex)
        {
            this.knives = knives;
            this.currentKnifeIndex = currentIndex;
        }
    }
}
