/*
 * Looks up knife set definitions held in one KnifeSetsDef.
 */
using System;
using Assets.game.model.knifeSet;

namespace Assets.game.logic.knifeSetsRepo
{
    public class KnifeSetsRepo
    {
        private readonly KnifeSetsDef m_def;

        public KnifeSetsRepo(KnifeSetsDef def)
        {
            m_def = def;
        }

        public int setsCount
        {
            get
            {
                return m_def.sets.Length;
            }
        }

        public KnifeSetDef[] GetKnifeSets()
        {
            // Returns the definition's own array, not a copy.
            return m_def.sets;
        }

        public KnifeSetDef GetKnifeSet(string knifeSet)
        {
            // Array.Find returns the default value when no key matches.
            return Array.Find(m_def.sets, s => s.key == knifeSet);
        }
    }
}
