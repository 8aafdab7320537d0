/*
 * Scenes implement this contract. CScene_manager calls init once when a scene becomes current,
 * before that frame's update, then update and draw every frame, and save when the game exits.
 */
namespace orekaji.Manager.Scene
{
    //---------------------------------------------------------------------
    // IScene
    // シーンの共通インターフェース（CScene_manager から呼ばれる）
    //---------------------------------------------------------------------
    public interface IScene
    {
        void init(Game1 game, CScene_manager scene_manager);
        void update(Game1 game, CScene_manager scene_manager);
        void draw(Game1 game, CScene_manager scene_manager);
        void save(Game1 game, CScene_manager scene_manager);
    }
}
