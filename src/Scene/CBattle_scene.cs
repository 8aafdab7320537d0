/*
 * Runs a mouse-driven battle between the forge's two chosen swords and a chosen country, then pays
 * out rewards and writes every data file back. init loads textures, fonts and the XML files, which
 * init_param needs to derive hit points and per-hand damage from the selected country and swords.
 * Each update tracks click edges and then fades in, plays the battle or fades out. During the
 * battle, clicks spend swords to hit, a timer rolls enemy attacks, and both sides drive shake
 * animations through shared counters. Once the fade-out ends, a win adds money and battle
 * experience, the window is put back and all data is saved.
 */
namespace orekaji.Scene
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;
    using System.Xml.Serialization;
    using System.IO;
    using Microsoft.Xna.Framework.Audio;
    using System.Windows.Forms;
    using System.Drawing;
    using orekaji.Manager.Scene;
    using MyLib;
    using Color = Microsoft.Xna.Framework.Graphics.Color;
    using Rectangle = Microsoft.Xna.Framework.Rectangle;
    using Point = System.Drawing.Point;
    using Keys = Microsoft.Xna.Framework.Input.Keys;
    using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

    class CBattle_scene : IScene
    {

        /// <summary>
        /// Besides tinting the background, it is copied into every window frame by faid_out; only
        /// its R channel is tested, since all three channels are always set together.
        /// </summary>
        private Color bg_color = Color.Black;	//背景の明るさ
        /// <summary>
        /// 1 fades in, 2 fades out and then leaves the scene, and 0 (set when the fade-in finishes)
        /// runs the battle.
        /// </summary>
        private int fade = 1;					//フェードイン、フェードアウト・・・
        /// <summary>
        /// Row of the enemy sheet in Tex_chara: 0, 1 or 2, each 130 pixels tall (see draw_enemy).
        /// </summary>
        private int enemy_number = 1;			//どっちの絵を使う？

        /// <summary>
        /// Starts off to the right and slides left by 10 per update during the fade-in; also moved
        /// by the hit shake and the defeat animation.
        /// </summary>
        private Vector2 enemy_pos = new Vector2(350, 60);            

        /// <summary>
        /// Vector2.Zero doubles as "no slash showing"; update_sword puts it back to Zero when the
        /// animation ends.
        /// </summary>
        private Vector2 sword_eff_pos = Vector2.Zero;//剣のエフェクト

        private CWaku[] waku;					//ウインドウのワクグラフィック制御
        private CSword[] swords;//剣のリスト
        private CCountry[] countries;//国のリスト
        private CKajiya_param kajiya_param;//鍛冶屋のパラメータ保存用
        private CXML_const_param xml_const_param;//案内文章集

        private int sword_eff_frame = 0;			//剣のエフェクトのアニメーションコマ

        /// <summary>
        /// 0 before any hit, 1 after a left hit, 2 after a right hit; switching hands grows
        /// alter_hit_man.
        /// </summary>
        private int alter_hit_flag = 0;//左右交互に連続必中のFLAG
        private CSword hit_sword;//剣の情報
        /// <summary>
        /// -1 released, 0 for exactly the one update in which the press is first seen, 1 while
        /// held; tests for 0 therefore fire once per click.
        /// </summary>
        private int left_click = -1;//左クリック(マウスボタン状態)
        private int right_click = -1;//右クリック(マウスボタン状態)
        /// <summary>
        /// Ranges from 1.0 to 2.0 and scales both the damage and the drawn size of the slash
        /// effect.
        /// </summary>
        private double alter_hit_man = 1;//必中倍率(交互重ねがけ)倍数
        /// <summary>
        /// Reset in init_param to battle_lv * 10, which is also the maximum shown in the HP text
        /// and bar.
        /// </summary>
        private int my_hp = 100;//プレイヤーのHP
        private double enemy_hp = 100;//敵のHP

        /// <summary>
        /// Sword force remapped to a row of the effect sheets: 4 becomes 3, 5 becomes 4, 3 becomes
        /// 5, anything else stays.
        /// </summary>
        private int force_L;//勢力ボーナス計算用 左
        private int force_R;//勢力ボーナス計算用 右
        private int final_force;//エフェクト表示用の勢力

        private int enemy_force;//敵の勢力
        /// <summary>
        /// Taken from the country's suit_lv and subtracted from every hit before the combo
        /// multiplier.
        /// </summary>
        private int enemy_reduce;//敵の耐久
        /// <summary>
        /// Added to the enemy's attack threshold out of 110; grows by 10 after each roll that
        /// misses and drops to 0 on a hit.
        /// </summary>
        private int enemy_attack_plus;//敵の先制攻撃値
        private Random rand = new Random();//乱数クラス
        /// <summary>
        /// Fixed for the whole battle by init_param; each strike builds its damage on it.
        /// </summary>
        private double right_damage;//右手剣の攻撃力パラメータ(最大)
        private double left_damage;//左手剣の攻撃力パラメータ(最大)
        /// <summary>
        /// The hitting sword's stock before it is decremented, held as a double so that dividing by
        /// 1000 keeps the fraction.
        /// </summary>
        private double dmg_count;
        /// <summary>
        /// Divisor of the random base damage: 101 at battle level 1, down to 1 at level 10000.
        /// </summary>
        private double supdmg_Lv;//LV差ダメージ
        private float enemy_size = 1.0f;//敵のサイズ

        /// <summary>
        /// 0 when the last click had no sword left; update_enemy_shake and the slash drawing then
        /// do nothing.
        /// </summary>
        private double hit_damage;//攻撃の最終的なダメージ
        /// <summary>
        /// Frame counter shared by update_hp (enemy attack every 61 updates) and update_shake,
        /// which stops once it passes 20.
        /// </summary>
        private int count;			//経過時間
        /// <summary>
        /// 0 means no hit animation; a hit counts 1 to 11, deals its damage at 7 and shakes from 7
        /// on. New strikes start only at 0.
        /// </summary>
        private int hit_count;//敵の横振動をＸＦＲＡＭＥカウント
        /// <summary>
        /// Counts updates since the battle ended; a click leaves the scene only after 60.
        /// </summary>
        private int battle_end_count;//戦いが終わった後のメッセージまでの待ち時間

        /// <summary>
        /// Enemy position saved at the start of a hit so the shake can be undone.
        /// </summary>
        private float tx;//敵の横振動補正用
        private float ty;//敵の横振動補正用

        //枠振動用の変数
        private int shakerad = 0;//ゆれ用 角度0〜359まで可変 sinの値を求めるのに必要
        /// <summary>
        /// Set when the enemy hits the player; makes the window shake and the damage message show.
        /// </summary>
        private bool damage = false;//プレイヤーがダメージを受けた際のFLAG
        /// <summary>
        /// Set by any fresh click in the strike band, even when the sword stock is empty.
        /// </summary>
        private bool enemy_damage = false;//敵がダメージを受けた受けた際のFLAG

        /// <summary>
        /// Horizontal position of the damage number: the slash X clamped to 20–220.
        /// </summary>
        private int damageX;
        private int damageY;
        private bool battle_end = false;//戦いの終了FLAG

        /// <summary>
        /// Window position to return to after a shake and when leaving the scene; refreshed each
        /// time the enemy hits.
        /// </summary>
        private Point form_pos;

        Texture2D Tex_bg { get; set; }        // 背景グラフィック
        Texture2D Tex_chara { get; set; }        // キャラグラフィック　メイン
        Texture2D Tex_eff { get; set; }        // 切るエフェクトグラフィック
        Texture2D Tex_eff2 { get; set; }        // 切るエフェクトグラフィック
        Texture2D Tex_param { get; set; }        // ウインドウグラフィック

        SpriteFont Font_main { get; set; }        // フォント
        SpriteFont Font_sword { get; set; }        // フォント

        SpriteFont Font_ab { get; set; }

        /// <summary>
        /// Holds the selected country and sword indexes into countries and swords, plus running
        /// experience totals.
        /// </summary>
        private CSave_param save_param;
        private Cue bgm3;


        public void save(Game1 game, CScene_manager scene_manager)
        {
        }

        // ロード初期化処理
        public void init(Game1 game,
                CScene_manager scene_manager)
        {
            // Drops every asset loaded so far through the shared content manager before this scene
            // loads its own.
            game.Content.Unload();

            // Kept in a field so the cue can be paused on defeat and stopped on leaving.
            bgm3 = game.soundBank.GetCue("BGM_03");
            bgm3.Play();

            load_textrue(game);
            load_font(game);
            // Must come before init_param, which reads the loaded parameters, swords, countries
            // and save data.
            load_all_xml();
            init_kuni_pos();
            init_waku();
            init_sword();
            init_param();

            // Remembers where the window is so shakes can be undone relative to it.
            Form f = (Form)Control.FromHandle(game.Window.Handle);
            form_pos = f.Location;

        }


        private bool load_textrue(Game1 game)
        {
            Tex_bg = game.Content.Load<Texture2D>("texture/03");
            Tex_chara = game.Content.Load<Texture2D>("texture/05");
            Tex_eff = game.Content.Load<Texture2D>("texture/07");
            Tex_eff2 = game.Content.Load<Texture2D>("texture/08");
            Tex_param = game.Content.Load<Texture2D>("texture/04");

            return true;
        }

        private bool load_font(Game1 game)
        {
            Font_main = game.Content.Load<SpriteFont>("font/main");
            Font_sword = game.Content.Load<SpriteFont>("font/sword");
            Font_ab = game.Content.Load<SpriteFont>("font/ab");
            return true;
        }

        private bool init_kuni_pos()
        {
            return true;
        }

        /// <summary>
        /// Six frames: 0 the message box, 1 hidden, 2 and 3 the left and right sword labels sharing
        /// one source rectangle, 4 and 5 the player and enemy HP frames; draw takes 0–3 from
        /// Tex_param and 4–5 from Tex_chara.
        /// </summary>
        private bool init_waku()
        {
            waku = new CWaku[6];
            for (uint i = 0; i < waku.Length; i++)
            {
                waku[i] = new CWaku();
                waku[i].Color = Color.White;
                waku[i].IsDraw = true;
            }

            //メッセージ枠
            waku[0].Position = new Vector2(0, 200);
            waku[0].Rect = new Rectangle(100, 200, 300, 100);
            //非表示の枠
            waku[1].Position = new Vector2(0, 0);
            waku[1].Rect = new Rectangle(0, 0, 300, 50);
            waku[1].IsDraw = false;
            //左手の剣の枠
            waku[2].Position = new Vector2(0, 0);
            waku[2].Rect = new Rectangle(300, 30, 150, 30);

            //右手の剣の枠
            waku[3].Position = new Vector2(150, 0);
            waku[3].Rect = new Rectangle(300, 30, 150, 30);

            //自分のHP枠
            waku[4].Position = new Vector2(0, 175);
            waku[4].Rect = new Rectangle(0, 420, 300, 30);


            //相手のHP枠
            waku[5].Position = new Vector2(0, 30);
            waku[5].Rect = new Rectangle(0, 450, 300, 30);

            return true;
        }

        private bool init_sword()
        {
            return true;
        }

        /// <summary>
        /// Derives the battle's fixed numbers from the loaded data, indexing countries and swords
        /// with save_param's selections, so those must hold valid indexes when the scene starts.
        /// </summary>
        private bool init_param()
        {

            my_hp = kajiya_param.battle_lv * 10;

            enemy_hp = countries[save_param.Selected_country].country_hp;
            enemy_force = countries[save_param.Selected_country].country_force;
            enemy_reduce = countries[save_param.Selected_country].suit_lv;


            // Remaps force to an effect row; e.g. force 3 gives row 5, which draw_sword_eff takes
            // from Tex_eff2 row 0.
            if (swords[save_param.Selected_sword_L].sword_force == 4 || swords[save_param.Selected_sword_L].sword_force == 5)
            {
                force_L = swords[save_param.Selected_sword_L].sword_force - 1;
            }
            else if (swords[save_param.Selected_sword_L].sword_force == 3)
            {
                force_L = swords[save_param.Selected_sword_L].sword_force + 2;
            }
            else
            {
                force_L = swords[save_param.Selected_sword_L].sword_force;
            }

            if (swords[save_param.Selected_sword_R].sword_force == 4 || swords[save_param.Selected_sword_R].sword_force == 5)
            {
                force_R = swords[save_param.Selected_sword_R].sword_force - 1;
            }
            else if (swords[save_param.Selected_sword_R].sword_force == 3)
            {
                force_R = swords[save_param.Selected_sword_R].sword_force + 2;
            }
            else
            {
                force_R = swords[save_param.Selected_sword_R].sword_force;
            }

            // Integer division: battle level 1 gives 10000 / 100 + 1 = 101, level 10000 gives 0 +
            // 1 = 1, so the random part of each hit grows with level.
            supdmg_Lv = (10001 - kajiya_param.battle_lv) / 100 + 1;
            //右手武器攻撃
            right_damage = swords[save_param.Selected_sword_R].att * (kajiya_param.battle_lv / 100) + swords[save_param.Selected_sword_R].att + kajiya_param.battle_lv / 5;
            // battle_lv / 100 is integer division; with att 10 and level 250 the base is 10*2 + 10
            // + 50 = 80. A nonzero sword force exactly 3 away from the enemy's, e.g. 1 against 4,
            // multiplies it by 10.
            if (swords[save_param.Selected_sword_R].sword_force != 0 && swords[save_param.Selected_sword_R].sword_force - enemy_force == 3 || swords[save_param.Selected_sword_R].sword_force != 0 && swords[save_param.Selected_sword_R].sword_force - enemy_force == -3)
            {
                right_damage = right_damage * 10;
            }
            // Floors the base at 1 so a strike never starts from zero or below.
            if (right_damage <= 0)
            {
                right_damage = 1;
            }

            //左手武器攻撃
            left_damage = swords[save_param.Selected_sword_L].att * (kajiya_param.battle_lv / 100) + swords[save_param.Selected_sword_L].att + kajiya_param.battle_lv / 5;
            if (swords[save_param.Selected_sword_L].sword_force != 0 && swords[save_param.Selected_sword_L].sword_force - enemy_force == 3 || swords[save_param.Selected_sword_L].sword_force != 0 && swords[save_param.Selected_sword_L].sword_force - enemy_force == -3)
            {
                left_damage = left_damage * 10;
            }

            //敵グラ
            if (countries[save_param.Selected_country].number == 4)
            {
                enemy_number = 2;
            }
            else
            {
                enemy_number = countries[save_param.Selected_country].number % 2;
            }

            // Left-hand floor, matching the right-hand one above.
            if (left_damage <= 0)
            {
                left_damage = 1;
            }
            return true;
        }

        /// <summary>
        /// Each call replaces these fields with objects freshly deserialized from the Content/dat
        /// files.
        /// </summary>
        private bool load_all_xml()
        {
            load_xml<CKajiya_param>(@"Content/dat/param.xml", out kajiya_param);

            //剣のリストを読み込みます
            load_xml<CSword[]>(@"Content/dat/sword_list.xml", out swords);

            load_xml<CCountry[]>(@"Content/dat/county_list.xml", out countries);

            load_xml<CXML_const_param>(@"Content/dat/const.xml", out xml_const_param);
            load_xml<CSave_param>(@"Content/dat/save.xml", out save_param);

            return true;
        }

        /// <summary>
        /// Resets the forge to level 1 with no money, empties every sword's stock and sets the
        /// selections to -1; the change stays in memory until save_all_xml writes it.
        /// </summary>
        private bool delete_all_data()
        {
            //鍛冶屋のパラメータ
            kajiya_param.battle_lv = 1;
            kajiya_param.kaji_lv = 1;
            kajiya_param.money = 0;

            //武器の本数を0にする
            foreach (CSword s_list in swords)
            {
                s_list.count = 0;
            }

            //選択状態のリセット
            save_param.Selected_country = -1;
            save_param.Selected_sword_L = -1;
            save_param.Selected_sword_R = -1;
            save_param.Total_battle_experience = 0;
            save_param.Total_kaji_experience = 0;
            save_param.Total_make_sword = 0;

            return true;
        }

        /// <summary>
        /// Writes every data object back to the file it was read from.
        /// </summary>
        private bool save_all_xml()
        {
            save_xml<CKajiya_param>(@"Content/dat/param.xml", kajiya_param);
            save_xml<CSword[]>(@"Content/dat/sword_list.xml", swords);
            save_xml<CCountry[]>(@"Content/dat/county_list.xml", countries);
            save_xml<CXML_const_param>(@"Content/dat/const.xml", xml_const_param);

            // A missing save record is rebuilt with Total_make_sword set to the summed sword
            // stock, capped at 100000.
            if (save_param == null)
            {
                save_param = new CSave_param();

                //現在の武器の最大数を求める。
                foreach (CSword sword in swords)
                {
                    save_param.Total_make_sword += sword.count;
                    if (save_param.Total_make_sword >= 100000)
                    {
                        save_param.Total_make_sword = 100000;
                    }
                }
            }

            save_xml<CSave_param>(@"Content/dat/save.xml", save_param);

            return true;

        }


        /// <summary>
        /// Deserializes file_name as Type with XmlSerializer and hands the result back through
        /// load_data.
        /// </summary>
        private bool load_xml<Type>(string file_name, out Type load_data)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Type));
            FileStream fs = new FileStream(file_name, FileMode.Open);
            if (fs == null)
            {
                load_data = default(Type);
                return false;
            }

            load_data = (Type)serializer.Deserialize(fs);
            fs.Close();

            return true;
        }

        /// <summary>
        /// FileMode.Create replaces any existing file, so the whole object is rewritten each time.
        /// </summary>
        private bool save_xml<Type>(string file_name, Type save_data)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Type));
            FileStream fs = new FileStream(file_name, FileMode.Create);

            serializer.Serialize(fs, save_data);
            fs.Close();

            return true;
        }

        // 更新処理
        public void update(Game1 game,
                CScene_manager scene_manager)
        {
            // キーボード情報を取得する
            KeyboardState ks = Keyboard.GetState();

            // Dキーが押されていたら

            if (ks.IsKeyDown(Keys.D))
            {
                delete_all_data();
                save_all_xml();
                load_all_xml();
                // 国も剣も選ばれていないので、何も得ずに鍛冶屋へ戻る
                // The wipe leaves no country or swords to fight with: fade back to the forge, gaining nothing.
                my_hp = 0;
                fade = 2;
            }

            MouseState ms = Mouse.GetState();

            // Turns the raw button into a one-update press edge: -1 to 0 on press, 0 to 1 on the
            // next update regardless, 1 to -1 on release. A held button therefore counts once.
            if (left_click == -1)
            {
                if (ms.LeftButton == ButtonState.Pressed)
                {
                    left_click = 0;
                }
            }
            else if (left_click == 0)
            {
                left_click = 1;
            }
            else if (left_click == 1)
            {
                if (ms.LeftButton == ButtonState.Released)
                {
                    left_click = -1;
                }
            }

            // Same edge tracking for the right button.
            if (right_click == -1)
            {
                if (ms.RightButton == ButtonState.Pressed)
                {
                    right_click = 0;
                }
            }
            else if (right_click == 0)
            {
                right_click = 1;
            }
            else if (right_click == 1)
            {
                if (ms.RightButton == ButtonState.Released)
                {
                    right_click = -1;
                }
            }


            // Only one phase runs per update; battle logic is skipped while fading.
            if (fade == 1)
            {
                fade_in();
            }
            else if (fade == 2)
            {
                faid_out();
                // R reaches 0 after 13 fade-out steps (255 down by 20, clamped), which is when the
                // scene is handed over.
                if (bg_color.R == 0)
                {
                    //メイン画面に行く
                    bgm3.Stop(AudioStopOptions.AsAuthored);
                    scene_manager.set_next(new CMain_scene());
                    // A loss, or the data wipe above, leaves my_hp at 0 and skips every reward.
                    if (my_hp > 0)
                    {
                        //お金を得る
                        kajiya_param.money += countries[save_param.Selected_country].get_money;
                        if (kajiya_param.money > 1000000)
                        {
                            kajiya_param.money = 1000000;
                        }
                        //戦いLV上昇の処理
                        save_param.Total_battle_experience += countries[save_param.Selected_country].rise_battlelv;

                        // The next level costs battle_lv * 10 experience; Battle_Lv_up spends it
                        // and may raise several levels at once.
                        if (save_param.Total_battle_experience >= kajiya_param.battle_lv * 10)
                        {//経験値が足りているか
                            Battle_Lv_up();
                            if (kajiya_param.battle_lv > 10000)
                            {
                                kajiya_param.battle_lv = 10000;
                            }

                        }

                    }

                    // Puts the window back in case a shake left it offset.
                    Form f = (Form)Control.FromHandle(game.Window.Handle);
                    f.Location = form_pos;

                    // Saving here keeps the rewards together with the sword stock spent in the
                    // fight.
                    save_all_xml();
                }
            }
            else
            {
                // After the end, a win shrinks the enemy by 0.1 and moves it down 5 per update
                // until its scale drops below zero; a left click then leaves, but only once 60
                // updates have passed since the end.
                if (battle_end)
                {
                    battle_end_count++;

                    if (my_hp > 0)
                    {
                        enemy_size -= 0.1f;
                        enemy_pos.Y += 5;

                        if (enemy_size < 0)
                        {
                            enemy_size = 0f;

                            if (left_click == 0 && battle_end_count >= 60)
                            {
                                fade = 2;
                                battle_end_count = 0;
                            }
                        }
                    }
                    else
                    {
                        // Defeat pauses the music; the same click-after-60-updates rule applies.
                        bgm3.Pause();

                        if (left_click == 0 && battle_end_count >= 60)
                        {
                            fade = 2;
                            battle_end_count = 0;
                        }
                    }
                }
                // The slash effect keeps animating after the end, but strikes, enemy attacks and
                // shakes stop.
                update_sword();//剣をふっているときの動き
                if (!battle_end)
                {
                    update_hp(game);
                    if (damage)
                    {
                        update_shake(game);
                    }
                    if (enemy_damage)
                    {
                        update_enemy_shake(game);
                    }
                }
            }

        }

        /// <summary>
        /// Brightens by 20 per update (full at the 13th) while sliding the enemy in; the battle
        /// starts when the enemy first passes below X 0, at the 36th update, not when the colour is
        /// full.
        /// </summary>
        private void fade_in()
        {
            int c = bg_color.R + 20;
            if (c > 255)
            {
                c = 255;
            }
            bg_color.R = (byte)c;
            bg_color.G = (byte)c;
            bg_color.B = (byte)c;

            enemy_pos.X -= 10;
            if (enemy_pos.X < 0)
            {
                enemy_pos.X = 0;
                fade = 0;
            }

        }

        /// <summary>
        /// Darkens by 20 per update down to 0 and tints every window frame the same, so the frames
        /// fade with the background.
        /// </summary>
        private void faid_out()
        {
            int c = bg_color.R - 20;
            if (c < 0)
            {
                c = 0;
            }
            bg_color.R = (byte)c;
            bg_color.G = (byte)c;
            bg_color.B = (byte)c;

            for (int i = 0; i < waku.Length; i++)
            {
                waku[i].Color = bg_color;
            }
        }

        /// <summary>
        /// Each update moves the window up and left by 0–9 pixels from form_pos; once count passes
        /// 20, about 20 updates after the enemy's attack reset it, the window returns.
        /// </summary>
        private void update_shake(Game1 game)
        {
            Form f = (Form)Control.FromHandle(game.Window.Handle);
            int fixf_x = form_pos.X - rand.Next(10);
            int fixf_y = form_pos.Y - rand.Next(10);
            f.Location = new System.Drawing.Point(fixf_x, fixf_y);

            if (count > 20)
            {
                damage = false;
                f.Location = form_pos;
            }
        }

        /// <summary>
        /// Runs the 11-update hit animation for a click that dealt damage; clicks with no stock
        /// leave enemy_damage set but do nothing here.
        /// </summary>
        private void update_enemy_shake(Game1 game)
        {
            if (hit_damage != 0d)
            {

                // First update: saves the enemy's position for the restore and places the damage
                // number under the slash, clamped to 20–220.
                if (hit_count == 0)
                {
                    tx = enemy_pos.X;
                    ty = enemy_pos.Y;
                    damageY += rand.Next(20);
                    if (sword_eff_pos.X <= 20)
                    {
                        damageX = 20;
                    }
                    else if (sword_eff_pos.X >= 220)
                    {
                        damageX = 220;
                    }
                    else
                    {
                        damageX = (int)sword_eff_pos.X;
                    }


                }
                hit_count++;

                // Damage lands on the 7th update, so HP and sound lag the click; a kill ends the
                // battle and zeroes the attack bonus.
                if (hit_count == 7)
                {
                    enemy_hp = enemy_hp - hit_damage;
                    if (enemy_hp <= 0)
                    {
                        enemy_hp = 0;
                        enemy_attack_plus = 0;
                        battle_end = true;
                    }
                    game.soundBank.PlayCue("SE_15");
                }

                // From the 7th update the enemy is nudged by up to 5 pixels per axis each update,
                // the angle advancing by 80 and wrapping at 360; offsets accumulate until the
                // restore after update 10.
                if (hit_count >= 7 && battle_end != true)
                {

                    shakerad += 80;

                    if (shakerad >= 360)
                    {
                        shakerad = shakerad - 360;
                    }

                    enemy_pos.X = enemy_pos.X - (float)(Math.Sin(shakerad * (2 - 0.7) * 0.017444445027245417) * 5f);
                    enemy_pos.Y = enemy_pos.Y - (float)(Math.Sin(shakerad * (2 - 0.2) * 0.017444445027245417) * 5f);

                    if (hit_count > 10)
                    {
                        damageY = 0;
                        hit_count = 0;
                        enemy_damage = false;
                        enemy_pos.X = tx;
                        enemy_pos.Y = ty;
                    }
                }
            }

        }

        /// <summary>
        /// Spends battle_lv * 10 per level, recursing while enough remains; e.g. level 5 with 130:
        /// spend 50 to reach level 6 with 80, spend 60 to reach level 7 with 20, then stop since 70
        /// is needed.
        /// </summary>
        private void Battle_Lv_up()
        {
            save_param.Total_battle_experience = save_param.Total_battle_experience - kajiya_param.battle_lv * 10;
            kajiya_param.battle_lv = kajiya_param.battle_lv + 1;
            if (save_param.Total_battle_experience >= kajiya_param.battle_lv * 10)
            {
                Battle_Lv_up();
            }

        }

        /// <summary>
        /// A fresh click of either button between Y 50 and 200 restarts the slash centred on the
        /// cursor (frames are 100 pixels, hence −50) and flags an enemy hit.
        /// </summary>
        private void update_sword()
        {
            MouseState ms = Mouse.GetState();


            if (left_click == 0 && ms.Y > 50 && ms.Y < 200)
            {
                sword_eff_pos.X = ms.X - 50;
                sword_eff_pos.Y = ms.Y - 50;
                sword_eff_frame = 0;
                enemy_damage = true;
            }
            if (right_click == 0 && ms.Y > 50 && ms.Y < 200)
            {
                sword_eff_pos.X = ms.X - 50;
                sword_eff_pos.Y = ms.Y - 50;
                sword_eff_frame = 0;
                enemy_damage = true;
            }

            // The frame advances in the same update as the click, so frames 1–9 are shown and the
            // effect clears at 10.
            if (sword_eff_pos != Vector2.Zero)
            {
                sword_eff_frame++;
                if (sword_eff_frame > 9)

                    sword_eff_pos = Vector2.Zero;
            }
        }

        /// <summary>
        /// Resolves at most one strike per update, left first, only while no hit animation runs,
        /// then advances the enemy's attack timer.
        /// </summary>
        private void update_hp(Game1 game)
        {
            MouseState ms = Mouse.GetState();

            CSword l_sword = swords[save_param.Selected_sword_L];
            CSword r_sword = swords[save_param.Selected_sword_R];

            string sound = "SE_";

            if (left_click == 0 && ms.Y > 50 && ms.Y < 200 && hit_count == 0)
            {

                if (l_sword.count > 0 && hit_count == 0)
                {
                    // Alternating hands builds a combo: a left hit straight after a right one adds
                    // 0.1 to the multiplier, up to 2.0; any other left hit resets it to 1.0.
                    if (alter_hit_flag == 2)
                    {
                        alter_hit_flag = 1;
                        alter_hit_man = alter_hit_man + 0.1;
                        if (alter_hit_man >= 2d)
                        {
                            alter_hit_man = 2d;
                        }

                    }
                    else
                    {
                        alter_hit_flag = 1;
                        alter_hit_man = 1d;
                    }
                    hit_sword = l_sword;
                    dmg_count = l_sword.count;
                    // Example: left_damage 80, 500 swords in stock, level 250 (supdmg_Lv 98),
                    // random 100 and 2, enemy_reduce 10, multiplier 1.1: (80*1.5 + 1000/98 − 2 −
                    // 10) * 1.1 ≈ 130.02, truncated to 130 and then clamped to 1..999999999.
                    hit_damage = (int)((left_damage * (dmg_count / 1000 + 1) + (900 + rand.Next(200)) / supdmg_Lv - rand.Next(5) - enemy_reduce) * alter_hit_man);
                    if (hit_damage > 999999999)
                    {
                        hit_damage = 999999999;
                    }
                    if (hit_damage <= 0d)
                    {
                        hit_damage = 1;
                    }
                    // Each strike uses up one sword, which also lowers later damage through
                    // dmg_count.
                    l_sword.count--;
                    // The cue name is SE_ plus force+8 padded to two digits: force 0 gives SE_08,
                    // force 2 gives SE_10.
                    int ss = hit_sword.sword_force + 8;

                    if (ss >= 10)
                    {
                        sound += ss.ToString();
                    }
                    else
                    {
                        sound += "0" + ss.ToString();
                    }

                    game.soundBank.PlayCue(sound);
                    final_force = force_L;
                }
                else
                {
                    // No stock: the slash position is still set, but zero damage keeps the effect
                    // from being drawn and the enemy from being hit.
                    hit_damage = 0d;
                }
            }
            else if (right_click == 0 && ms.Y > 50 && ms.Y < 200 && hit_count == 0)
            {
                if (r_sword.count > 0 && hit_count == 0)
                {
                    // Mirror of the left combo: a right hit straight after a left one grows the
                    // multiplier.
                    if (alter_hit_flag == 1)
                    {
                        alter_hit_flag = 2;
                        alter_hit_man = alter_hit_man + 0.1;
                        if (alter_hit_man >= 2d)
                        {
                            alter_hit_man = 2d;
                        }

                    }
                    else
                    {

                        alter_hit_flag = 2;

                        alter_hit_man = 1d;
                    }

                    hit_sword = r_sword;
                    dmg_count = r_sword.count;
                    hit_damage = (int)((right_damage * (dmg_count / 1000 + 1) + (900 + rand.Next(200)) / supdmg_Lv - rand.Next(5) - enemy_reduce) * alter_hit_man);
                    if (hit_damage > 999999999)
                    {
                        hit_damage = 999999999;
                    }

                    if (hit_damage <= 0d)
                    {
                        hit_damage = 1;
                    }
                    r_sword.count--;
                    int ss = hit_sword.sword_force + 8;

                    if (ss >= 10)
                    {
                        sound += ss.ToString();
                    }
                    else
                    {
                        sound += "0" + ss.ToString();
                    }

                    game.soundBank.PlayCue(sound);
                    final_force = force_R;

                }
                else
                {
                    hit_damage = 0;
                }
            }



            // Every 61 updates the enemy rolls rand.Next(110) < 30 + enemy_attack_plus: 30 in 110
            // at first, 40 after one miss, and a sure hit after eight misses.
            if (++count > 60)
            {
                count = 0;

                if (rand.Next(110) < 30 + enemy_attack_plus)
                {
                    enemy_attack_plus = 0;
                    my_hp = my_hp - countries[save_param.Selected_country].country_str;
                    damage = true;
                    // Refreshes form_pos so the shake and its restore are relative to where the
                    // window is now.
                    Form f = (Form)Control.FromHandle(game.Window.Handle);
                    form_pos = f.Location;
                    if (my_hp <= 0)
                    {
                        my_hp = 0;
                        battle_end = true;
                    }
                    game.soundBank.PlayCue("SE_16");

                }
                else
                {
                    enemy_attack_plus = enemy_attack_plus + 10;
                }

            }
        }


        // 描画処理
        public void draw(Game1 game,
                CScene_manager scene_manager)
        {
            game.sprite_batch.Begin();
            // The background is tinted by bg_color, which carries the fade.
            game.sprite_batch.Draw(Tex_bg, Vector2.Zero, bg_color);

            // Nothing that reads the selected country is drawn while fading out.
            if (fade != 2)
            {


                draw_enemy(game);

                //相手体力立ち絵
                float e_max = (float)countries[save_param.Selected_country].country_hp;
                // HP bars stretch a 1-pixel strip to hp * 245 / max; e.g. 50 of 200 HP gives 61.25
                // pixels.
                float e_x = (float)enemy_hp * 245 / e_max;
                game.sprite_batch.Draw(Tex_chara, new Vector2(39, 32), new Rectangle(61, 390, 1, 20), Color.White, 0, Vector2.Zero, new Vector2(e_x, 1f), SpriteEffects.None, 0f);

                //自分体力立ち絵
                float m_max = kajiya_param.battle_lv * 10;
                float m_x = (float)my_hp * 245 / m_max;
                game.sprite_batch.Draw(Tex_chara, new Vector2(14, 177), new Rectangle(60, 390, 1, 20), Color.White, 0, Vector2.Zero, new Vector2(m_x, 1f), SpriteEffects.None, 0f);

            }

            //枠を表示
            int i = 0;
            Texture2D tex;
            foreach (CWaku w in waku)
            {
                // Post-increment: frames 0–3 come from Tex_param, 4 and 5 (the HP frames) from
                // Tex_chara.
                if (i++ >= 4)
                {
                    tex = Tex_chara;
                }
                else
                {
                    tex = Tex_param;
                }
                if (w.IsDraw)
                {
                    game.sprite_batch.Draw(tex, w.Position, w.Rect, w.Color);
                }
            }

            //剣の斬るエフェクト
            if (fade != 2)
            {
                // The slash is drawn only for clicks that dealt damage.
                if (hit_damage != 0d)
                {
                    if (sword_eff_pos != Vector2.Zero)
                    {
                        draw_sword_eff(game);
                    }
                }
            }

            draw_message(game);

            game.sprite_batch.End();

            // A second, additive pass over the enemy flashes it while the slash still shows after
            // the damage has landed (hit_count above 7).
            if (sword_eff_pos != Vector2.Zero)
            {
                if (hit_count > 7 && !battle_end)
                {
                    game.sprite_batch.Begin(SpriteBlendMode.Additive);
                    draw_enemy(game);
                    game.sprite_batch.End();
                }
            }

        }

        /// <summary>
        /// Picks the 300×130 row for enemy_number and squashes it vertically by enemy_size for the
        /// defeat animation.
        /// </summary>
        private void draw_enemy(Game1 game)
        {
            //相手の立ち絵
            Rectangle enemy_rect = new Rectangle(0, 130 * enemy_number, 300, 130);

            game.sprite_batch.Draw(Tex_chara, enemy_pos, enemy_rect, Color.White, 0, Vector2.Zero, new Vector2(1, enemy_size), SpriteEffects.None, 0f);
        }
        /// <summary>
        /// Source column is tp2 + 100*i and the row is the force row times 100. Swords numbered 9
        /// and up play columns 200 then 100, others 0 then 100, with i switching at frame 5. Rows
        /// 0–4 come from Tex_eff, 5 and up from Tex_eff2 shifted by 5.
        /// </summary>
        private void draw_sword_eff(Game1 game)
        {
            if (!battle_end)
            {
                if (enemy_damage)
                {
                    int tp1 = final_force;
                    int tp2 = hit_sword.number;
                    if (tp2 >= 9)
                    {
                        tp2 = 100;
                    }
                    else
                    {
                        tp2 = 0;
                    }

                    int i = sword_eff_frame / 5;
                    if (hit_sword.number >= 9)
                    {
                        i = 1 - i;
                    }

                    if (tp1 < 5)
                    {
                        Rectangle eff_rect = new Rectangle(tp2 + 100 * i, tp1 * 100, 100, 100);

                        // Scaling the 100-pixel frame by alter_hit_man grows it by 100*(m−1), so
                        // shifting by half of that keeps it centred; at 1.4 it moves 20 pixels up
                        // and left.
                        game.sprite_batch.Draw(Tex_eff, new Vector2((float)(sword_eff_pos.X - 50 * (alter_hit_man - 1)), (float)(sword_eff_pos.Y - 50 * (alter_hit_man - 1))), eff_rect, Color.White, 0, Vector2.Zero, (float)alter_hit_man, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        tp1 = tp1 - 5;
                        Rectangle eff_rect = new Rectangle(tp2 + 100 * i, tp1 * 100, 100, 100);

                        game.sprite_batch.Draw(Tex_eff2, new Vector2((float)(sword_eff_pos.X - 50 * (alter_hit_man - 1)), (float)(sword_eff_pos.Y - 50 * (alter_hit_man - 1))), eff_rect, Color.White, 0, Vector2.Zero, (float)alter_hit_man, SpriteEffects.None, 0f);

                    }

                }
            }
        }



        private void draw_message(Game1 game)
        {
            if (fade != 2)
            {

                string s = "";
                // Shown while the window shakes, and kept after a loss.
                if (damage && !battle_end || damage && battle_end && my_hp <= 0)//被ダメ時
                {

                    s = s + countries[save_param.Selected_country].country_str + "   " + MessageTable.Battle_message[1];
                    game.sprite_batch.DrawString(Font_main, s, new Vector2(100, 220), Color.Red);
                }


                // The damage number appears for the three updates after it lands (hit_count 7–9).
                if (hit_count >= 7 && hit_count < 10)//ダメ表示
                {
                    string s2 = "\n" + hit_damage + "\n" + MessageTable.Battle_message[1];
                    game.sprite_batch.DrawString(Font_main, s2, new Vector2(damageX, 250), Color.Blue);
                }

                s = "";

                //体力の数値表示
                s = s + my_hp + " / " + kajiya_param.battle_lv * 10;
                game.sprite_batch.DrawString(Font_main, s, new Vector2(140, 185), Color.White);
                s = enemy_hp + " / " + countries[save_param.Selected_country].country_hp;
                game.sprite_batch.DrawString(Font_main, s, new Vector2(45, 39), Color.Black);

                //戦い終了後の処理
                if (battle_end)
                {
                    s = MessageTable.Battle_message[2];
                    if (my_hp > 0)
                    {//勝ったとき
                        s = MessageTable.Battle_message[2] + "\n";

                        //お金入手
                        if (kajiya_param.money < 1000000)
                        {
                            string mn = "\n　" + countries[save_param.Selected_country].get_money + MessageTable.Battle_message[3] + "\n";
                            game.sprite_batch.DrawString(Font_main, mn, new Vector2(90, 220), Color.DarkRed);
                        }
                        else
                        {
                            string mn = "\n　資金は最大だ！";
                            game.sprite_batch.DrawString(Font_main, mn, new Vector2(90, 220), Color.DarkRed);
                        }

                        //戦いLVアップするかしないか
                        if (kajiya_param.battle_lv == 10000)
                        {
                            string mlv = "\n\n戦いLvは最大だ！";
                            game.sprite_batch.DrawString(Font_main, mlv, new Vector2(90, 220), Color.DarkGreen);
                        }
                        else if (save_param.Total_battle_experience + countries[save_param.Selected_country].rise_battlelv >= kajiya_param.battle_lv * 10)
                        {
                            string mlv = "\n\n" + MessageTable.Battle_message[4];
                            game.sprite_batch.DrawString(Font_main, mlv, new Vector2(90, 220), Color.DarkGreen);
                        }
                        else
                        {
                            string mlv = "\n\n次の戦いLvまであと " + (kajiya_param.battle_lv * 10 - save_param.Total_battle_experience - countries[save_param.Selected_country].rise_battlelv);
                            game.sprite_batch.DrawString(Font_main, mlv, new Vector2(60, 220), Color.DarkGreen);
                        }
                        game.sprite_batch.DrawString(Font_main, s, new Vector2(90, 220), Color.Black);

                    }
                    else
                    {//負けた時
                        s = "\n\n" + MessageTable.Battle_message[5];
                        game.sprite_batch.DrawString(Font_main, s, new Vector2(120, 220), Color.Black);
                    }


                }
                // Sword names and remaining stock for both hands.
                CSword l_sword = swords[save_param.Selected_sword_L];
                CSword r_sword = swords[save_param.Selected_sword_R];

                s = l_sword.name + " " + l_sword.count;

                game.sprite_batch.DrawString(Font_ab, s, new Vector2(20, 10), Color.White);
                s = r_sword.name + " " + r_sword.count;
                game.sprite_batch.DrawString(Font_ab, s, new Vector2(170, 10), Color.White);


            }
        }
    }
}
