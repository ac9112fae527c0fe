// Stand-in for CodeWriter.Async's Binding (plain replacement: a set of reactions ended together).
using System;
using System.Collections.Generic;

namespace CodeWriter.Async
{
    public sealed class Binding : IDisposable
    {
        private readonly List<Atom> m_atoms = new List<Atom>();

        // Adds the atom and returns this same binding, so `binding += atom` works on a copy of
        // the reference too.
        public static Binding operator +(Binding binding, Atom atom)
        {
            if (binding == null)
            {
                throw new ArgumentNullException("binding");
            }
            if (atom != null && !binding.m_atoms.Contains(atom))
            {
                binding.m_atoms.Add(atom);
            }
            return binding;
        }

        // Deactivates and forgets every atom added so far; the binding can be used again.
        public void Dispose()
        {
            if (m_atoms.Count == 0)
            {
                return;
            }
            var atoms = m_atoms.ToArray();
            m_atoms.Clear();
            foreach (var atom in atoms)
            {
                atom.Deactivate();
            }
        }
    }
}
