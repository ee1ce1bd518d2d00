/*
 * Builds the game-field scene in code. Each Scenes.Place<T> call takes an object name and a lambda
 * that sets up the T it is handed, loading audio, sprites and prefabs from Resources by path.
 * Order matters where one step overwrites another, as with the tween curves. The controllers come
 * last and get no setup.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
    // The GameField scene: one level, as the Unity project placed it. A cell is one world unit
    // (_fieldDimensions 9 x 9) and the field camera shows 9 cells across the 720-pixel screen, so a
    // cell is 80 pixels and cell (x, y) is at pixel (360 + 80 (x - 4), 640 + 80 (4 - y)).
    internal static class GameFieldScene
    {
        public static void Build()
        {
            // Both scene builders place the GUI starter before anything else.
            Scenes.PlaceGuiStarter();
            // Clip names are one space-separated string, so each segment must end in a space
            // before the next begins. Each name becomes the Resources path Audio/<name>, and the
            // array keeps the listed order.
            Scenes.Place<AudioManager>("AudioManager", c => c.Clips = Array.ConvertAll((
                "GrabGems Hammering LargeHammerBlow automatch1 automatch2 automatch3 automatch4 automatch5 bomb_exp bomb_fuse " +
                "bomb_pre_exp bonus_collected bow_exp button_click candy_mix candy_wright candy_wrong concrete_break crystal_strike " +
                "fish_fall game_loose goal_end ice_exp joker_2 level_finish manipulator match_3 mixer mud_appear mud_disappear " +
                "mud_strike scorecard star_score timer_out tree-roots twist_activate use_bear use_bear_twist use_double_bear " +
                "window_close window_open").Split(' '),
                n => Resources.Load<AudioClip>("Audio/" + n)));
            // The melody clip goes on the object's AudioSource, which must already be on the
            // object when this lambda runs, since GetComponent does not add one.
            Scenes.Place<GameBackgroundMelodyPlayer>("GameMelody", c =>
                c.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/GameMelody"));
            Scenes.Place<PauseOnSuspend>("PauseOnSuspend");
            Scenes.Place<GameNotificationsManager>("GameNotificationsManager");

            Scenes.Place<GameCamera>("FieldCamera", c =>
            {
                // Orthographic size is half the view height, so 8 shows 16 units from top to
                // bottom.
                c.gameObject.AddComponent<Camera>().orthographicSize = 8f;
                c.gameObject.AddComponent<tk2dCamera>();
                c.gameObject.AddComponent<CameraResolutionScaler>();
                // At z -10 the camera faces +z, so it sees the field at z 0 and the background at
                // z 10 behind it.
                c.transform.position = new Vector3(0f, 0f, -10f);
            });
            // Same size 8 as the field camera, so booster units line up with field units.
            Scenes.Place<BoostersCamera>("BoostersCamera", c => c.gameObject.AddComponent<Camera>().orthographicSize = 8f);
            Scenes.Place<BackgroundLoader>("Background", c =>
            {
                c.gameObject.AddComponent<SpriteRenderer>();
                // One background sprite path per chapter, in chapter order.
                c.BackgroundsForChapters = new[] { "Sprites/Backgrounds/Chapter1", "Sprites/Backgrounds/Chapter2", "Sprites/Backgrounds/Chapter3" };
                c.transform.position = new Vector3(0f, 0f, 10f);
            });

            // Plain curves: linear from start to end over the duration each tween gives.
            Scenes.Place<GameTweenManager>("GameTweenManager", c =>
            {
                // Every public AnimationCurve field, whatever its name, gets a fresh curve.
                // Tangent 1 at both ends keeps the slope constant, so value equals time: 0.25
                // gives 0.25. This loop must run before the bounce curve is set, or it would
                // overwrite it.
                foreach (var f in typeof(GameTweenManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (f.FieldType == typeof(AnimationCurve))
                        f.SetValue(c, new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));
                // The bounce after a fall goes up and back.
                c._candiesBounceUpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            });
            // Three effect prefabs from Prefabs/Effects, each pooled with two copies to start. The
            // names must match the asset names exactly as spelled.
            Scenes.Place<ObjectsPoolInitializer>("ObjectsPoolInitializer", c => c.PooledObjects = Array.ConvertAll(
                new[] { "Match3Effect", "SimpleDesroyEffect", "ScoreEffect" },
                n => new PoolRecord { ResourcePath = "Prefabs/Effects/" + n, StartAmount = 2 }));
            // The cell, fruit and marker prefabs, each in Prefabs/Cell under its field's name.
            Scenes.Place<ViewFactory>("ViewFactory", c =>
            {
                // Field names double as asset names, so renaming a public GameObject field changes
                // which prefab it loads. A name with no matching asset leaves the field null.
                foreach (var f in typeof(ViewFactory).GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (f.FieldType == typeof(GameObject))
                        f.SetValue(c, Resources.Load<GameObject>("Prefabs/Cell/" + f.Name));
            });
            Scenes.Place<FieldBackBuilder>("FieldBack", c =>
            {
                c.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/CellPrefab");
                // All five border pieces share the single Border prefab.
                c.CornerOuter = c.CornerOuter2 = c.ConerInner = c.VerticalLine = c.HorisontalLine =
                    Resources.Load<GameObject>("Prefabs/Cell/Border");
                c.DepthMask = Resources.Load<GameObject>("Prefabs/Cell/DepthMask");
            });
            // _fieldDimensions is private, so reflection sets it. A rename breaks only at run
            // time, when GetField returns null.
            Scenes.Place<CandyFieldView>("CandyFieldView", c => typeof(CandyFieldView)
                .GetField("_fieldDimensions", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, new Vector2(9f, 9f)));
            Scenes.Place<CandyFieldController>("CandyFieldController");
            Scenes.Place<LevelController>("LevelController");
            Scenes.Place<GameTimeController>("GameTimeController");
        }
    }
}
