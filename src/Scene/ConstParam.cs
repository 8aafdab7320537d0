/*
 * Supplies fixed, program-wide lookup tables: a list of colors and a list of two-dimensional
 * positions, fifteen entries each. Both are built once in static initializers and exposed through
 * read-only properties. Callers index them directly, so any index outside 0 to 14 throws an
 * IndexOutOfRangeException.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace orekaji.Scene
{
    //---------------------------------------------------------------------
    // ConstParam
    // プログラムでのみ定義（たまに論理値）
    // 用意するのは定数（定数配列も含む）とプロパティ
    //---------------------------------------------------------------------
    static class ConstParam
    {
        private const int offset = 105;

        //すべてのステートで参照

        private static Color[] _country_color = new Color[]
        {
            new Color(50,48,48),
            new Color(230,0,18),
            new Color(166,211,151),
            new Color(107,187,100),
            new Color(38,92,131),
            new Color(255,251,208),
            new Color(242,151,0),
            new Color(0,175,236),
            new Color(170,102,166),
            new Color(242,154,117),
            new Color(251,205,137),
            new Color(137,137,137),
            new Color(211,236,251),
            new Color(226,207,229),
            new Color(255,243,82)
        };
        /// <summary>
        /// The getter returns the shared array itself, not a copy. An element assigned through it
        /// changes the color that every later caller reads.
        /// </summary>
        public static Color[] COUNTRY_COLOR_{get{return _country_color;}}
    
        private static Vector2[] _country_pos = new Vector2[]
        {
            new Vector2(3,125),
            new Vector2(1,141),
            new Vector2(26,125),
            new Vector2(60,168),
            new Vector2(70,111),
            new Vector2(48,153),
            new Vector2(12,148),
            new Vector2(93,122),
            new Vector2(100,170),
            new Vector2(98,143),
            new Vector2(128,140),
            new Vector2(135,152),
            new Vector2(156,124),
            new Vector2(131,120),
            new Vector2(147,108)
        };
        /// <summary>
        /// Like the color table, this hands out the stored array. A position written through it
        /// persists for all other readers.
        /// </summary>
        public static Vector2[] COUNTRY_POS_ { get { return _country_pos; } }

    }//end class ConstParam

}
