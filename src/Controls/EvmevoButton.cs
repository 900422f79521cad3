/*
 * Plain data for one dialog button: its label, its position index, a default flag and its width.
 */
using System;

namespace RenveDex.Controls
{
    public class EvmevoButton
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public bool IsDefault { get; set; }
        public double Width { get; set; }
    }
}
