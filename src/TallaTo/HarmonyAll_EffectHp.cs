/*
 * Loads custom attack-effect images and defines six attack effects that display them. The
 * Harmony_Patch constructor loads every png under the mod's CustomEffect folder into textures,
 * then fills the static EffectSprites dictionary from six named pngs. Each effect class copies its
 * sprite from EffectSprites into its own static Simg on its first Initialize, so the constructor
 * must have run first. Each effect parents itself to the attacker's atkEffectRoot, turns to face
 * the attack direction, and fades by lowering its alpha by frame time in Update. Any exception in
 * the constructor is written to an error file instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using HarmonyLib;
using LOR_DiceSystem;
using UnityEngine;

//修改战斗界面特效（可选）
namespace TallaTo
{
    /// <summary>
    /// Shows the Belrebex_J sprite; alpha starts at 2 and drops by Time.deltaTime each frame, so it
    /// is 1.0 after one second and 0 after two.
    /// </summary>
    public class DiceAttackEffect_Belrebex_J : Battle.DiceAttackEffect.DiceAttackEffect
    {
        /// <summary>
        /// This is static, so all Belrebex_J instances share the sprite read from EffectSprites on
        /// the first Initialize.
        /// </summary>
        public static Sprite Simg;
        public int count;
        public SpriteRenderer renderer;
        public Direction atkdir;
        /// <summary>
        /// Set to 2 in Initialize and lowered in every Update.
        /// </summary>
        private float alpha;

        public override void Initialize(BattleUnitView self, BattleUnitView target, float destroyTime)
        {
            this._self = self.model;
            this._selfTransform = self.atkEffectRoot;
            this._targetTransform = target.atkEffectRoot;
            // Parenting to the attacker's atkEffectRoot first makes the scale, position and
            // rotation below local to that root.
            base.transform.parent = this._selfTransform;
            base.transform.localScale = new Vector2(0.8f, 0.8f);
            base.transform.localPosition = Vector3.one;
            base.transform.localRotation = Quaternion.identity;
            // The base _destroyTime is set to 1 here, whatever destroyTime is passed.
            this._destroyTime = 1;
            // The effect's GameObject must carry a SpriteRenderer, because Update writes to it
            // every frame.
            this.renderer = base.gameObject.GetComponent<SpriteRenderer>();
            if (Simg == null)
            {
                // This throws KeyNotFoundException if Harmony_Patch has not added Belrebex_J, for
                // example when its constructor stopped early on an exception.
                Simg = Harmony_Patch.EffectSprites["Belrebex_J"];
            }
            this.renderer.sprite = Simg;
            this.atkdir = self.model.direction;
            // Right-facing attackers are turned 180 degrees about the up axis, which mirrors the
            // sprite.
            if (atkdir == Direction.RIGHT)
                base.transform.Rotate(Vector3.up, 180);
            alpha=2;
        }

        protected override void Update()
        {
            base.Update();
            // This runs after base.Update. Reading renderer.material gives that renderer its own
            // material instance in Unity, so the fade does not change other renderers that share
            // the material.
            alpha -= Time.deltaTime;
            this.renderer.material.color = new Color(1, 1, 1, alpha);
        }

    }
    /// <summary>
    /// Same fade as Belrebex_J, using the Belrebex_H sprite.
    /// </summary>
    public class DiceAttackEffect_Belrebex_H : Battle.DiceAttackEffect.DiceAttackEffect
    {
        public static Sprite Simg;
        public int count;
        public SpriteRenderer renderer;
        public Direction atkdir;
        private float alpha;

        public override void Initialize(BattleUnitView self, BattleUnitView target, float destroyTime)
        {
            this._self = self.model;
            this._selfTransform = self.atkEffectRoot;
            this._targetTransform = target.atkEffectRoot;
            base.transform.parent = this._selfTransform;
            base.transform.localScale = new Vector2(0.8f, 0.8f);
            base.transform.localPosition = Vector3.one;
            base.transform.localRotation = Quaternion.identity;
            this._destroyTime = 1;
            this.renderer = base.gameObject.GetComponent<SpriteRenderer>();
            if (Simg == null)
            {
                // The Belrebex_H key must have been added by AddEffect before the first
                // Initialize.
                Simg = Harmony_Patch.EffectSprites["Belrebex_H"];
            }
            this.renderer.sprite = Simg;
            this.atkdir = self.model.direction;
            if (atkdir == Direction.RIGHT)
                base.transform.Rotate(Vector3.up, 180);
            alpha = 2;
        }

        protected override void Update()
        {
            base.Update();
            alpha -= Time.deltaTime;
            this.renderer.material.color = new Color(1, 1, 1, alpha);
        }

    }
    /// <summary>
    /// Same fade as Belrebex_J, using the Belrebex_P sprite.
    /// </summary>
    public class DiceAttackEffect_Belrebex_P : Battle.DiceAttackEffect.DiceAttackEffect
    {
        public static Sprite Simg;
        public int count;
        public SpriteRenderer renderer;
        public Direction atkdir;
        private float alpha;

        public override void Initialize(BattleUnitView self, BattleUnitView target, float destroyTime)
        {
            this._self = self.model;
            this._selfTransform = self.atkEffectRoot;
            this._targetTransform = target.atkEffectRoot;
            base.transform.parent = this._selfTransform;
            base.transform.localScale = new Vector2(0.8f, 0.8f);
            base.transform.localPosition = Vector3.one;
            base.transform.localRotation = Quaternion.identity;
            this._destroyTime = 1;
            this.renderer = base.gameObject.GetComponent<SpriteRenderer>();
            if (Simg == null)
            {
                // The Belrebex_P key must have been added by AddEffect before the first
                // Initialize.
                Simg = Harmony_Patch.EffectSprites["Belrebex_P"];
            }
            this.renderer.sprite = Simg;
            this.atkdir = self.model.direction;
            if (atkdir == Direction.RIGHT)
                base.transform.Rotate(Vector3.up, 180);
            alpha = 2;
        }

        protected override void Update()
        {
            base.Update();
            alpha -= Time.deltaTime;
            this.renderer.material.color = new Color(1, 1, 1, alpha);
        }

    }

    /// <summary>
    /// Like the Belrebex effects but at scale 0.9, with alpha starting at 3, so it stays opaque longer.
    /// </summary>
    public class DiceAttackEffect_Anna_J : Battle.DiceAttackEffect.DiceAttackEffect
    {
        public static Sprite Simg;
        public int count;
        public SpriteRenderer renderer;
        public Direction atkdir;
        private float alpha;

        public override void Initialize(BattleUnitView self, BattleUnitView target, float destroyTime)
        {
            this._self = self.model;
            this._selfTransform = self.atkEffectRoot;
            this._targetTransform = target.atkEffectRoot;
            base.transform.parent = this._selfTransform;
            base.transform.localScale = new Vector2(0.9f, 0.9f);
            base.transform.localPosition = Vector3.one;
            base.transform.localRotation = Quaternion.identity;
            this._destroyTime = 1;
            this.renderer = base.gameObject.GetComponent<SpriteRenderer>();
            if (Simg == null)
            {
                Simg = Harmony_Patch.EffectSprites["Anna_J"];
            }
            this.renderer.sprite = Simg;
            this.atkdir = self.model.direction;
            if (atkdir == Direction.RIGHT)
                base.transform.Rotate(Vector3.up, 180);
            // Starting at 3, the alpha is 1 after two seconds and 0 after three.
            alpha = 3;
        }

        protected override void Update()
        {
            base.Update();
            alpha -= Time.deltaTime;
            this.renderer.material.color = new Color(1, 1, 1, alpha);
        }

    }
    /// <summary>
    /// Same setup as Anna_J (scale 0.9, alpha from 3), using the Anna_P sprite.
    /// </summary>
    public class DiceAttackEffect_Anna_P : Battle.DiceAttackEffect.DiceAttackEffect
    {
        public static Sprite Simg;
        public int count;
        public SpriteRenderer renderer;
        public Direction atkdir;
        private float alpha;

        public override void Initialize(BattleUnitView self, BattleUnitView target, float destroyTime)
        {
            this._self = self.model;
            this._selfTransform = self.atkEffectRoot;
            this._targetTransform = target.atkEffectRoot;
            base.transform.parent = this._selfTransform;
            base.transform.localScale = new Vector2(0.9f, 0.9f);
            base.transform.localPosition = Vector3.one;
            base.transform.localRotation = Quaternion.identity;
            this._destroyTime = 1;
            this.renderer = base.gameObject.GetComponent<SpriteRenderer>();
            if (Simg == null)
            {
                Simg = Harmony_Patch.EffectSprites["Anna_P"];
            }
            this.renderer.sprite = Simg;
            this.atkdir = self.model.direction;
            if (atkdir == Direction.RIGHT)
                base.transform.Rotate(Vector3.up, 180);
            alpha = 3;
        }

        protected override void Update()
        {
            base.Update();
            alpha -= Time.deltaTime;
            this.renderer.material.color = new Color(1, 1, 1, alpha);
        }

    }
    /// <summary>
    /// Same setup as Anna_J (scale 0.9, alpha from 3), using the Anna_H sprite.
    /// </summary>
    public class DiceAttackEffect_Anna_H : Battle.DiceAttackEffect.DiceAttackEffect
    {
        public static Sprite Simg;
        public int count;
        public SpriteRenderer renderer;
        public Direction atkdir;
        private float alpha;

        public override void Initialize(BattleUnitView self, BattleUnitView target, float destroyTime)
        {
            this._self = self.model;
            this._selfTransform = self.atkEffectRoot;
            this._targetTransform = target.atkEffectRoot;
            base.transform.parent = this._selfTransform;
            base.transform.localScale = new Vector2(0.9f, 0.9f);
            base.transform.localPosition = Vector3.one;
            base.transform.localRotation = Quaternion.identity;
            this._destroyTime = 1;
            this.renderer = base.gameObject.GetComponent<SpriteRenderer>();
            if (Simg == null)
            {
                Simg = Harmony_Patch.EffectSprites["Anna_H"];
            }
            this.renderer.sprite = Simg;
            this.atkdir = self.model.direction;
            if (atkdir == Direction.RIGHT)
                base.transform.Rotate(Vector3.up, 180);
            alpha = 3;
        }

        protected override void Update()
        {
            base.Update();
            alpha -= Time.deltaTime;
            this.renderer.material.color = new Color(1, 1, 1, alpha);
        }

    }
    /// <summary>
    /// Holds the static assets that the effect classes read; its constructor does all the loading.
    /// </summary>
    [HarmonyPatch]
    public class Harmony_Patch
    {
        //判断贴图是否已经全部加载
        public static bool Inited = false;
        //读取文件夹里所有的贴图，根据名字索引
        public static Dictionary<string, Texture2D> textures;
        public static DirectoryInfo path;

        //记录战场墓碑中的位置
        public static List<int> graveindex;

        //记录自定义攻击特效
        public static Dictionary<string, Sprite> EffectSprites;

        public static string ModPath;

        /// <summary>
        /// Filled by AddAsset and keyed by the caller's name.
        /// </summary>
        public static Dictionary<string, AssetBundle> assetBundle;

        //自定义游戏物体，用于加载spine和粒子特效
        public static GameObject Gamemarker;

        public Harmony_Patch()
        {
            try
            {
                Harmony harmony = new Harmony("LOR.ObriVia_Effect");
                // Two ids are created, but only harmony_c, which shares the "ObriVia" id with the
                // QUAVEDEX patcher, installs a patch here.
                Harmony harmony_c = new Harmony("ObriVia");             

                MethodInfo postfix = typeof(Harmony_Patch).GetMethod("_MOD_Update");
                MethodInfo original = typeof(DebugConsoleScript).GetMethod("Update", AccessTools.all);
                // The postfix on DebugConsoleScript.Update calls _MOD_Update, which has an empty
                // body.
                harmony_c.Patch(original, null, new HarmonyMethod(postfix));

                // Must exist before AddEffect fills it and before any effect's Initialize reads
                // it.
                EffectSprites = new Dictionary<string, Sprite>();
                Inited = false;//加载开始
                // CodeBase is a URI, so the path is unescaped before its folder is taken, as in
                // the QUAVEDEX patcher.
                ModPath = System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path));

                graveindex = new List<int>();
                //加载自定义资源

                DirectoryInfo Assets = new DirectoryInfo(ModPath + "/CustomEffect");

                //Gameobject用于加载spine和粒子特效
                assetBundle = new Dictionary<string, AssetBundle>();
                textures = new Dictionary<string, Texture2D>();
                // Also reachable through MainGameobject, which replaces it if it has been
                // destroyed.
                Gamemarker = new GameObject();

                // Runs before the AddEffect calls; if CustomEffect is missing, GetDirectories
                // throws and the catch skips all six AddEffect calls, which leaves EffectSprites
                // empty.
                textureInit(Assets);
                // textureInit has already loaded these files, keyed by file name such as
                // Anna_H.png, while EffectSprites keys them by the given name such as Anna_H. A
                // missing file throws, and the names after it are not added.
                AddEffect("Anna_H", ModPath + "/CustomEffect/Anna_H.png");
                AddEffect("Anna_P", ModPath + "/CustomEffect/Anna_P.png");
                AddEffect("Anna_J", ModPath + "/CustomEffect/Anna_J.png");
                AddEffect("Belrebex_H", ModPath + "/CustomEffect/Belrebex_H.png");
                AddEffect("Belrebex_P", ModPath + "/CustomEffect/Belrebex_P.png");
                AddEffect("Belrebex_J", ModPath + "/CustomEffect/Belrebex_J.png");
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are written, and they replace any earlier error
                // file.
                File.WriteAllText(ModPath + "/ObriVia_EffectHperror.txt", ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        //数据转贴图方法
        public static UnityEngine.Material CreateMaterialForSkel(string imagepath, string name)
        {
            // Loads the image at imagepath into a texture named name and returns a material that
            // uses the UI/Default shader with that texture; LoadImage replaces the 2x2 size with
            // the image's own size.
            UnityEngine.Shader shader = UnityEngine.Shader.Find("UI/Default");
            Texture2D texture2D = new Texture2D(2, 2);
            byte[] data = File.ReadAllBytes(imagepath);
            ImageConversion.LoadImage(texture2D, data);
            texture2D.name = name;
            return new UnityEngine.Material(shader)
            {
                mainTexture = texture2D
            };
        }
        //特效添加
        public static void AddEffect(string name, string path)
        {
            // The sprite spans the whole texture, with its pivot at the centre and 100 pixels per
            // unit, so a 200x100 png becomes 2x1 units; a name already in EffectSprites makes Add
            // throw.
            byte[] data = File.ReadAllBytes(path);
            Texture2D texture2D = new Texture2D(2, 2);
            ImageConversion.LoadImage(texture2D, data);
            EffectSprites.Add(name, Sprite.Create(texture2D, new Rect(0.0f, 0.0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect));
        }

        /// <summary>
        /// Walks subfolders first, then this folder. Keys are bare file names, so the same png name
        /// in two subfolders makes Add throw, and the constructor's catch then ends the loading.
        /// </summary>
        public static void textureInit(DirectoryInfo dir)
        {
            //记录所有贴图
            if (dir.GetDirectories().Length != 0)
            {
                foreach (var dirs in dir.GetDirectories())
                {
                    textureInit(dirs);
                }
            }
            foreach (var files in dir.GetFiles())
            {
                // Contains is case-sensitive, so .png matches but .PNG is skipped; any extension
                // containing png, such as .pngx, also matches.
                if (files.Extension.Contains("png"))
                {
                    byte[] data = File.ReadAllBytes(files.FullName);
                    Texture2D texture2D = new Texture2D(2, 2);
                    ImageConversion.LoadImage(texture2D, data);
                    textures.Add(files.Name, texture2D);
                }
            }
        }
        //资源添加（Gameobject）
        public static void AddAsset(string name, string path)
        {
            // Loads the bundle at path and stores it under name; a repeated name makes Add throw.
            AssetBundle ab = AssetBundle.LoadFromFile(path);
            assetBundle.Add(name, ab);
        }
        public static void _MOD_Update()
        {
        }
        /// <summary>
        /// Unity's == null is also true for a destroyed object, so a destroyed Gamemarker is
        /// replaced by a new GameObject.
        /// </summary>
        public static GameObject MainGameobject
        {
            get
            {
                if (Gamemarker == null)
                {
                    Gamemarker = new GameObject();
                }
                return Gamemarker;
            }
        }
    }
}
