/*
 * Holds the forge's levels, money and motivation, read from and saved to XML.
 */
namespace orekaji
{
    //鍛冶屋のパラメータ
    public class CKajiya_param
    {
        public int kaji_lv;
        public int battle_lv;
        public int money;
        public int motivation;
    }
}
