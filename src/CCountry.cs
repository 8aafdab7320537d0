/*
 * Holds one opponent country's battle values read from XML: hit points, strength, force, damage
 * reduction and rewards.
 */
namespace orekaji
{
    //国のパラメータ
    public class CCountry
    {
        public int number;
        public string name;
        public int suit_lv;
        public int country_force;
        public int rise_battlelv;
        public int get_money;
        public int country_hp;
        public int country_str;
    }
}
