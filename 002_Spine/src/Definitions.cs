/*
 * Loads every text in the definitions resource folder, picks a definition class from each file's
 * XML root element name, and parses the file into it with XML.parse. Enemies, weapons, bullets and
 * effects are then deduplicated by id into private dictionaries, on_parse_complete runs on the
 * survivors and on every modifier, and level descriptors come from a JSON resource. The lookup
 * methods read only what make_sure_defs_are_loaded has built, so it must run first, and unknown
 * ids give null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Xml;


	/// <summary>
	/// Helper class. Loads up all the files from Definitions folder.
	/// Contains lists of all created Weapons and Enemies.
	/// Can spawn a given weapon or enemy.
	/// </summary>
	public static class Definitions
	{
        /// <summary>
        /// Set only at the very end of a load, so a load that throws partway is redone in full on
        /// the next call.
        /// </summary>
        static bool _inited = false;

        /// <summary>
        /// Never null after a load: missing or empty level JSON leaves it an empty list.
        /// </summary>
        public static List<LevelDescriptor> allLevelDescriptors;
        // Get the ID to know what class to instantiate to deserialize the XML.
        private static string XMLGetRootId(string file_contents, out XmlDocument document)
        { 
            var doc = new XmlDocument();
            doc.LoadXml(file_contents);
            document = doc;
            // Comments and the XML declaration can come before the root element, so they are
            // stepped over to reach the element whose name chooses the parser.
            XmlNode root = doc.FirstChild;
            while (root is XmlComment || root is XmlDeclaration)
                root = root.NextSibling;
            
            return root.Name;
        }

        public static void make_sure_defs_are_loaded(bool forceInit = false)
        {
            // Repeat calls return at once; forceInit rebuilds everything, replacing the lists and
            // clearing the id dictionaries so entries from the previous load can't survive a
            // reload.
            if (_inited && ! forceInit)
	            return;

            _enemy_dict.Clear();
            _wepn_dict.Clear();
            _bullet_dict.Clear();
            _fx_dict.Clear();
            all_enemies = new List<EnemyDefinition>(50);
            // Modifiers get only a local list here; lookups for them go through
            // ModifierDefinition.find instead of a dictionary in this class.
            var modifier_defs = new List<ModifierDefinition>();
            ModifierDefinition.Clear();

            all_weapons = new List<WeaponDefinition>(50);
            all_bullets = new List<BulletDefinition>(50);
            all_effects = new List<FXDefinition>(50);

            var all_texts = ResourceManager.load_all_texts("definitions");
            foreach (string text in all_texts)
            {
                XmlDocument doc;
                // Root names other than enemy, weapon, modifier, bullet and fx fall through the
                // switch, so such files are skipped without a message.
                switch (XMLGetRootId(text, out doc))
                {
                    case "enemy":
                        var tempEnemy = new EnemyDefinition();
                        XML.parse(doc, tempEnemy);
                        all_enemies.Add(tempEnemy);
                        break;
                    case "weapon":
                        var tempWeapon = new WeaponDefinition();
                        XML.parse(doc, tempWeapon);
                        all_weapons.Add(tempWeapon);
                        break;
                    case "modifier":
                        var tempModifier = new ModifierDefinition();
                        XML.parse(doc, tempModifier);
                        modifier_defs.Add(tempModifier);
                        break;
                    case "bullet":
                        // The concrete bullet class must be chosen before parsing, so the type
                        // child element is read straight from the document; a bullet file needs
                        // this element.
                        var child_element = doc.DocumentElement["type"];
                        BulletDefinition target_bullet = null;
                        switch (child_element.InnerText.Trim())
                        {
                            case "immediate":
                                target_bullet = new ImmediateBulletDefinition();
                                break;
                            case "material":
                                target_bullet = new MaterialBulletDefinition();
                                break;
                            default:
                                Debug.Log("could not recognize bullet tipe! " + child_element.InnerText.Trim());
                                break;

                        }
                        // An unrecognized type was only logged above, so the file is dropped
                        // rather than parsed.
                        if (target_bullet == null)
                            break;
                        XML.parse(doc, target_bullet);
                        all_bullets.Add(target_bullet);
                        break;
                    case "fx":
                        var temp_fx = new FXDefinition();
                        XML.parse(doc, temp_fx);
                        all_effects.Add(temp_fx);
                        break;
                }
            }

            // The campaign and the factory-built groups load here, before the deduplication and
            // on_parse_complete passes below.
            Campaign.Load();

            game = null;
            game = GameDefinitions.Create();

            shop = null;
            shop = ShopItems.Create();

            powers = null;
            powers = PowerDefinitions.Create();

            missions = null;
            missions = Missions.Create();

            costumes = null;
            costumes = Costumes.Create();

            dailyRewards = null;
            dailyRewards = DailyRewards.Create();

            watchVideoRewards = null;
            watchVideoRewards = WatchVideoRewards.Create();

            // remove defs with identical names.
            for (int i = all_enemies.Count - 1; i >= 0; i--)
            {
                // Walking backwards lets RemoveAt drop an entry without shifting the ones still to
                // be visited, and keeps the copy loaded last: ids [a, b, a] add index 2 as a, then
                // b, then remove index 0, leaving [b, a].
                var k = all_enemies[i].id;
                if (_enemy_dict.ContainsKey(k))
                {
                    Debug.Log("Error! Multiple enemies with same id " + k + " detected. Every enemy must have a unique string id");
                    all_enemies.RemoveAt(i);
                }
                else
                    _enemy_dict.Add(k, all_enemies[i]);
            }
            // remove weapons with identical names.
            for (int i = all_weapons.Count - 1; i >= 0; i--)
            {
                var k = all_weapons[i].id;
                if (_wepn_dict.ContainsKey(k))
                {
                    Debug.Log("Error! Multiple weapons with same id " + k + "detected");
                    all_weapons.RemoveAt(i);
                }
                else
                    _wepn_dict.Add(k, all_weapons[i]);
            }
            // Bullets and effects follow the same backward, last-loaded-wins rule.
            for (int i = all_bullets.Count - 1; i >= 0; i--)
            {
                var k = all_bullets[i].id;
                if (_bullet_dict.ContainsKey(k))
                {
                    Debug.Log("Error! Multiple Bullets with same id : " + k + " detected");
                    all_bullets.RemoveAt(i);
                }
                else
                    _bullet_dict.Add(k, all_bullets[i]);
            }
            for (int i = all_effects.Count - 1; i >= 0; i--)
            {
                var k = all_effects[i].id;
                if (_fx_dict.ContainsKey(k))
                {
                    Debug.Log("Error! Multiple FX Effects with same id: " + k + " detected");
                    all_effects.RemoveAt(i);
                }
                else
                    _fx_dict.Add(k, all_effects[i]);
            }

            // Runs after deduplication, so dropped duplicates never see on_parse_complete;
            // modifier_defs had no dedup pass, so all of them do.
            foreach (var e in all_enemies)
                e.on_parse_complete();
            foreach (var e in modifier_defs)
                e.on_parse_complete();
            foreach (var e in all_weapons)
                e.on_parse_complete();
            foreach (var e in all_bullets)
                e.on_parse_complete();
            foreach (var e in all_effects)
                e.on_parse_complete();

            JsonObjectWrapper<List<LevelDescriptor>> m = new JsonObjectWrapper<List<LevelDescriptor>>();
            // Level descriptors come from one JSON asset wrapped in JsonObjectWrapper; a missing
            // asset, a null result or a null rootObject all end in an empty list.
            TextAsset t = Resources.Load("levels/levels") as TextAsset;
            if (t != null)
            {
                m = JsonUtility.FromJson<JsonObjectWrapper<List<LevelDescriptor>>>(t.text);
                if (m == null || m.rootObject == null)
                    allLevelDescriptors = new List<LevelDescriptor>();
                else
                    allLevelDescriptors = m.rootObject;
            }
            else
                allLevelDescriptors = new List<LevelDescriptor>();

            // Keyed by descriptor name through the indexer, so a repeated name overwrites the
            // earlier descriptor instead of being logged like duplicate definitions.
            allLevels.Clear();
            for (int i = 0, c = allLevelDescriptors.Count; i < c; i++)
                allLevels[allLevelDescriptors[i].name] = allLevelDescriptors[i];

            _inited = true;

        }

        /// <summary>
        /// Each of these lookups returns null for an unknown id, since TryGetValue leaves out_data
        /// at its default; a null id throws from the dictionary.
        /// </summary>
        public static EnemyDefinition enemy(string id)
        {
	        EnemyDefinition out_data;
	        _enemy_dict.TryGetValue(id, out out_data);
	        return out_data;
        }

        public static ModifierDefinition modifier(string id)
        { 
            return ModifierDefinition.find(id);
        }

        public static WeaponDefinition weapon(string id)
        {
	        WeaponDefinition out_data;
	        _wepn_dict.TryGetValue(id, out out_data);
	        return out_data;
        }

        /// <summary>
        /// The implicit string conversion on BulletDefinition calls this, so a string with an
        /// unknown id converts to null.
        /// </summary>
        public static BulletDefinition bullet(string id)
        {
	        BulletDefinition out_data;
	        _bullet_dict.TryGetValue(id, out out_data);
	        return out_data;
        }

        public static FXDefinition effect(string id)
        {
	        FXDefinition out_data;
	        _fx_dict.TryGetValue(id, out out_data);
	        return out_data;
        }

        /// <summary>
        /// Reads powers directly, which stays null until a load has run.
        /// </summary>
        public static PowerDefinition power(string id)
        {
            PowerDefinition pd = null;
            powers.idToPower.TryGetValue(id, out pd);
            return pd;
        }

        public static List<EnemyDefinition> all_enemies = null;
        public static List<WeaponDefinition> all_weapons = null;
        public static List<BulletDefinition> all_bullets = null;
        public static List<FXDefinition> all_effects = null;
        public static GameDefinitions game = null;
        public static ShopItems shop = null;
        public static PowerDefinitions powers = null;
        public static Missions missions = null;
        public static Costumes costumes = null;
        public static DailyRewards dailyRewards = null;
        public static WatchVideoRewards watchVideoRewards = null;
        /// <summary>
        /// Both properties read the factory-built groups, so they also depend on a completed load.
        /// </summary>
        public static List<ShopItemDefinition> all_shop_items { get { return shop.items; } }
        public static List<PowerDefinition> all_powers { get { return powers.definitions; } }

        /// <summary>
        /// Filled only by the dedup loops, so each id maps to the surviving definition of that id.
        /// </summary>
        static Dictionary<string, EnemyDefinition> _enemy_dict = new Dictionary<string, EnemyDefinition>();
        static Dictionary<string, WeaponDefinition> _wepn_dict = new Dictionary<string, WeaponDefinition>();
        static Dictionary<string, BulletDefinition> _bullet_dict = new Dictionary<string, BulletDefinition>();
        static Dictionary<string, FXDefinition> _fx_dict = new Dictionary<string, FXDefinition>();

        /// <summary>
        /// Public and rebuilt in place on each load, so references to it held elsewhere see the new
        /// levels.
        /// </summary>
        public static Dictionary<string, LevelDescriptor> allLevels = new Dictionary<string, LevelDescriptor>();
    }
