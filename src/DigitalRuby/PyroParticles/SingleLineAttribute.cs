/*
 * Defines an inspector property attribute that carries a tooltip string, which is set once in the
 * constructor and read-only afterwards.
 */
using UnityEngine;

namespace DigitalRuby.PyroParticles
{
    public class SingleLineAttribute : PropertyAttribute
    {
        public string Tooltip { get; private set; }

        public SingleLineAttribute(string tooltip)
        {
            Tooltip = tooltip;
        }
    }
}
