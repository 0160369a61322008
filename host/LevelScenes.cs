/*
 * Builds placeholder prefabs for every level scene, car and piece of level content, and a builder
 * that runs when each level scene loads. RegisterLevels makes the shared cube mesh, material and
 * track-segment prefab first, then one level-state prefab per name in Levels, then five cars.
 * BuildLevel finds the level's logic and content-creator types by name and adds the scene objects.
 * It then fills the logic's and creator's fields by reflection: tuning values by field name,
 * placeholder prefabs by field type. ContentPrefab caches each placeholder, so all levels share
 * one per type and field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CoordinatesAnchor;
using MathUtilsUnity;
using MusicRacer.Characters;
using MusicRacer.Effects;
using MusicRacer.LevelModules;
using MusicRacer.LevelModules.LevelContents;
using MusicRacer.Logic;
using MusicRacer.UI;
using SoundUtils;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.Host
{
    /// <summary>
    /// The 14 level scenes with their level-state prefabs, the cars, the content prefabs and the
    /// "countdown2" resource. LevelStates and Cars let tests and the menu pick them.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Each name yields its logic type as MusicRacer.Logic.{name}LevelLogic and its creator
        /// with trailing underscores dropped, so "Colorful_" pairs Colorful_LevelLogic with
        /// ColorfulContentCreator.
        /// </summary>
        public static readonly string[] Levels =
        {
            "Celestial", "Colorful_", "DistantLands", "Fireworks", "Horizon", "Legacy", "Legacy_2",
            "New_Kyoto", "Reborn", "Retro", "Retro_2", "Seeker", "Station", "Vega"
        };

        /// <summary>The MusicalLevelState prefab of each level, by level name.</summary>
        public static Dictionary<string, MusicalLevelState> LevelStates { get; } = new Dictionary<string, MusicalLevelState>();

        /// <summary>
        /// Filled in RegisterLevels in order Car_0 to Car_4; the menu matches them to shop items by
        /// Codename.
        /// </summary>
        public static List<SplineCar> Cars { get; } = new List<SplineCar>();

        /// <summary>
        /// Crystals and pillars are put on this layer, and each car's detector masks 1 &lt;&lt; 9,
        /// which is 512, so the detector sees only them.
        /// </summary>
        public const int ContentLayer = 9;
        /// <summary>
        /// Distance between lanes: the creators' lines sit at -14, 0 and 14, and track meshes are
        /// offset by the same step.
        /// </summary>
        const float LaneWidth = 14f;
        /// <summary>
        /// DeclaredOnly makes each type in the base-type walk report only its own fields, so every
        /// field is visited once.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static Mesh cube;
        static Material material;
        static TrackSegment segmentPrefab;
        static MusicRacer.UI.Modules.SplineCarModules.SplineCarUIModule carUIModule;
        /// <summary>
        /// Keyed by content type name and field name.
        /// </summary>
        static readonly Dictionary<string, UnityEngine.Object> contentPrefabs = new Dictionary<string, UnityEngine.Object>();

        /// <summary>Tuning numbers of the content creators, by field name.</summary>
        static readonly Dictionary<string, object> tuning = new Dictionary<string, object>
        {
            ["lines"] = new[] { -LaneWidth, 0f, LaneWidth },
            ["groundLength"] = 200,
            ["TunnelLengths"] = new double[] { 300, 200 },
            ["buildingStep"] = 2f,
            ["buildingOffset_Xmin"] = 60f,
            ["buildingOffset_Xmax"] = 200f,
            ["buildingOffset_Tmax"] = 5f,
            ["decorationsStep_sec"] = 1f,
            ["decorationMaxRadius"] = 80f,
            ["hedraMaxRadius"] = 80f,
            ["cellStep"] = 1f,
            ["hexCellStep"] = 1f,
            ["hexCellNormOffset_min"] = 30f,
            ["hexCellNormOffset_max"] = 60f,
            ["monStep"] = 2f,
            ["monNormOffset_min"] = 60f,
            ["monNormOffset_max"] = 120f,
            ["monForwOffset_min"] = 0f,
            ["monForwOffset_max"] = 50f,
            ["palmSlideOffset"] = 40f,
            ["mountainsSlideOffset"] = 300f,
            ["cityBuildingsCount"] = 20f,
            ["obeliskVolume"] = new Vector3d(150, 60, 150),
            ["obeliskMinDistance"] = 80f,
            ["roomOffset"] = 10f,
            ["spectrumCoeff"] = 1f,
        };

        static partial void RegisterLevels()
        {
            // Clearing first lets registration run again on a reset engine without doubling
            // entries.
            LevelStates.Clear();
            Cars.Clear();
            contentPrefabs.Clear();
            // The cube and material must exist before any prefab below, since Model reads them.
            cube = Cube();
            material = new Material((Shader)null) { name = "Placeholder" };
            // "_MainCol" is the same color property the crystal burst's SpectrumColorReaction
            // drives.
            material.SetColor("_MainCol", Color.white);

            // A Canvas holding a Text, registered as a resource under its name rather than placed
            // in a scene.
            Engine.RegisterResource("countdown2", Engine.CreatePrefab("countdown2", go =>
            {
                var canvas = Wire.Add<Canvas>("Canvas", go.transform);
                Wire.Add<Text>("Text", canvas.transform);
            }));

            // One segment prefab serves every lane of every level; its coordinates component and
            // mesh filter are set on the TrackSegment by field name.
            segmentPrefab = Engine.CreatePrefab("TrackSegment", go =>
            {
                var segment = go.AddComponent<TrackSegment>();
                Wire.Set(segment, "coordsGoComponent", go.AddComponent<CoordsTr>());
                Wire.Set(segment, "meshFilter", go.AddComponent<MeshFilter>());
                go.AddComponent<MeshRenderer>().sharedMaterial = material;
                Wire.Add<ParticleSystem>("Particles", go.transform);
            }).GetComponent<TrackSegment>();

            carUIModule = BuildCarUIModule();
            // All level states share this one start-menu state, whose scene is the menu.
            var menuState = Engine.CreatePrefab("StartMenuState", go => go.AddComponent<StartMenuState>().sceneName = Menu).GetComponent<StartMenuState>();
            foreach (string level in Levels)
            {
                string name = level;
                // The builder runs only when the scene loads, so type lookups and wiring happen on
                // every load.
                Engine.RegisterScene(name, scene => BuildLevel(name));
                LevelStates[name] = Engine.CreatePrefab(name + "LevelState", go =>
                {
                    var state = go.AddComponent<MusicalLevelState>();
                    state.sceneName = name;
                    state.startMenuState_prefab = menuState;
                }).GetComponent<MusicalLevelState>();
            }

            // Body size in units, then wheel radius; Car_0's body is 2 wide, 1 high and 4 long.
            Cars.Add(Car("Car_0", new Vector3(2f, 1f, 4f), 0.4f));
            Cars.Add(Car("Car_1", new Vector3(2.4f, 0.8f, 5f), 0.5f));
            Cars.Add(Car("Car_2", new Vector3(2.2f, 0.9f, 4.5f), 0.45f));
            Cars.Add(Car("Car_3", new Vector3(2.6f, 0.7f, 5.5f), 0.5f));
            Cars.Add(Car("Car_4", new Vector3(2.8f, 0.8f, 5.8f), 0.55f));
        }

        /// <summary>
        /// A level-state or car prefab by name ("Vega", "Car_0"), for the script's taps.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            // Level states are searched before cars, so a car named like a level would never be
            // returned; null when neither matches.
            if (LevelStates.TryGetValue(name, out var state))
                return state.gameObject;
            var car = Cars.Find(c => c.name == name);
            return car == null ? null : car.gameObject;
        }

        static void BuildLevel(string name)
        {
            // All logic and creator types are looked up in the assembly that holds
            // MusicalLevelLogic.
            var asm = typeof(MusicalLevelLogic).Assembly;
            Type logicType = asm.GetType("MusicRacer.Logic." + name + "LevelLogic");
            Type creatorType = asm.GetType("MusicRacer.LevelModules." + name.TrimEnd('_') + "ContentCreator");

            Wire.Add<SceneEntryPoint>("SceneEntryPoint");
            LevelSettings();
            // Added by Type, so the concrete level logic is created, then cast to the base so its
            // fields can be set.
            var logic = (MusicalLevelLogic)new GameObject(name + "LevelLogic").AddComponent(logicType);
            var builder = Wire.Add<OffsettedSplineBuilder>("SplineBuilder");
            var flow = Wire.Add<SpectrumFlow>("SpectrumFlow");
            var player = Wire.Add<AudioPlayer>("AudioPlayer");
            // The volume control gets the player and a target volume of 1.
            var volume = player.gameObject.AddComponent<AudioPlayerVolume>();
            Wire.Set(volume, "_audioPlayerMonoBeh", player);
            Wire.Set(volume, "_targetVolume", 1f);
            var fabric = Wire.Add<SplineCarUIFabric>("UIFabric");
            Wire.Set(fabric, "splineCarUIModule_prefab", carUIModule);
            // The GameObject is named after the creator type.
            var generator = (LevelContentGeneratorBase)new GameObject(creatorType.Name).AddComponent(creatorType);

            Wire.Set(logic, "splineBuilderMonoBeh", builder);
            Wire.Set(logic, "_uiFabric", fabric);
            Wire.Set(logic, "_spectrumFlow", flow);
            Wire.Set(logic, "_coordsObserverTr", Wire.Add<CoordsTr>("CoordsObserver"));
            Wire.Set(logic, "_judge", Wire.Add<MusicalLevelJudge>("Judge"));
            Wire.Set(logic, "_contentManager", Wire.Add<LevelContentManager>("ContentManager"));
            Wire.Set(logic, "_contentGenerator", generator);
            Wire.Set(logic, "_audioPlayerObj", player);

            // Collects the logic's own fields of type TrackSegmentCreator; their count sets the
            // number of lanes.
            var creators = new List<FieldInfo>(Array.FindAll(logicType.GetFields(Fields), f => f.FieldType == typeof(TrackSegmentCreator)));
            for (int i = 0; i < creators.Count; i++)
            {
                var creator = Wire.Add<TrackSegmentCreator>(creators[i].Name, logic.transform);
                Wire.Set(creator, "segment_prefab", segmentPrefab);
                var mesh = creator.gameObject.AddComponent<TrackMeshCreator>();
                // Centers the lanes around zero: with three creators, i = 0, 1, 2 gives (i - 1) *
                // 14 = -14, 0, 14; with two, -7 and 7; with one, 0.
                Wire.Set(mesh, "offset", (i - (creators.Count - 1) / 2f) * LaneWidth);
                creators[i].SetValue(logic, creator);
                // The matching mesh field swaps "SegmentCreator" for "MeshCreator" in the name, so
                // leftSegmentCreator would become leftMeshCreator. GetField with a name alone
                // searches public fields only, and the field is set only when it exists with type
                // TrackMeshCreator.
                var meshField = logicType.GetField(creators[i].Name.Replace("SegmentCreator", "MeshCreator").Replace("segmentCreator", "meshCreator"));
                if (meshField != null && meshField.FieldType == typeof(TrackMeshCreator))
                    meshField.SetValue(logic, mesh);
            }
            foreach (var f in logicType.GetFields(Fields))
            {
                // Every spline-builder field gets the one builder made above, which the generator
                // also receives as pointsCreator.
                if (f.FieldType == typeof(OffsettedSplineBuilder))
                    f.SetValue(logic, builder);
                else if (f.FieldType == typeof(TetraGrid))
                {
                    var grid = Wire.Add<TetraGrid>("TetraGrid");
                    // Each TetraGrid field gets a new grid with its own 4-unit cell prefab.
                    Wire.Set(grid, "cell_prefab", Engine.CreatePrefab("TetraCell", cell => Model(cell, new Vector3(4, 4, 4))));
                    f.SetValue(logic, grid);
                }
                else if (f.FieldType == typeof(Waveflow))
                {
                    var waveflow = Wire.Add<Waveflow>("Waveflow");
                    var waves = Wire.Add<Waves>("Waves", waveflow.transform);
                    waves.coordsGo = waveflow;
                    // A flat slab 400 by 400 and 1 high, fed by the level's spectrum flow.
                    waves.mr = Model(waves.gameObject, new Vector3(400, 1, 400));
                    waves.SpectrumFlowMonoBeh = flow;
                    f.SetValue(logic, waveflow);
                }
                else if (f.FieldType == typeof(Seeker))
                {
                    var seeker = Wire.Add<Seeker>("Seeker");
                    seeker.coordsTr = seeker.gameObject.AddComponent<CoordsTr>();
                    // The gradient object holds 100 units ahead of the seeker along z; the logic
                    // needs a field named "gradient" for the SetValue below.
                    var gradient = Wire.Add<HardFollowCoords>("Gradient");
                    gradient.coordsGo = gradient.gameObject.AddComponent<CoordsTr>();
                    gradient.target = seeker.coordsTr;
                    gradient.offset = new Vector3d(0, 0, 100);
                    f.SetValue(logic, seeker);
                    logicType.GetField("gradient").SetValue(logic, gradient);
                }
            }

            Wire.Set(generator, "_levelLogic", logic);
            Wire.Set(generator, "_spectrumFlow", flow);
            Wire.Set(generator, "pointsCreator", builder);
            // Walks from the creator type up to, but not including, MonoBehaviour, so fields
            // declared on base creator classes are filled too; the type must derive from
            // MonoBehaviour.
            for (var t = creatorType; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    // The checks go in order: a tuning value by name wins, then arrays of content
                    // objects, then single content or Transform fields, then unset curves, which
                    // get one falling from 1 at time 0 to 0.2 at time 1.
                    if (tuning.TryGetValue(f.Name, out object value))
                        f.SetValue(generator, value);
                    else if (f.FieldType.IsArray && typeof(LevelContentObj).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        // Arrays get two placeholders named with the suffixes 0 and 1, so a field
                        // named rocks would get rocks0 and rocks1.
                        var prefabs = Array.CreateInstance(f.FieldType.GetElementType(), 2);
                        prefabs.SetValue(ContentPrefab(f.FieldType.GetElementType(), f.Name + "0"), 0);
                        prefabs.SetValue(ContentPrefab(f.FieldType.GetElementType(), f.Name + "1"), 1);
                        f.SetValue(generator, prefabs);
                    }
                    else if (typeof(LevelContentObj).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(Transform))
                        f.SetValue(generator, ContentPrefab(f.FieldType, f.Name));
                    else if (f.FieldType == typeof(AnimationCurve) && f.GetValue(generator) == null)
                        f.SetValue(generator, new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.2f)));
                }
            }
        }

        /// <summary>
        /// A placeholder content prefab: a cube with a box collider, shared by every level. The
        /// crystal and pillar fields get the Crystal and Pillar types the judge scores.
        /// </summary>
        static UnityEngine.Object ContentPrefab(Type type, string field)
        {
            if (field == "crystal_prefab")
                type = typeof(Crystal);
            else if (field == "pillar_prefab")
                type = typeof(Pillar);
            // The key joins type name and field, so the same field in every level reuses one
            // prefab, e.g. "Crystal:crystal_prefab".
            string key = type.Name + ":" + field;
            if (contentPrefabs.TryGetValue(key, out var prefab))
                return prefab;
            var go = Engine.CreatePrefab(field, root =>
            {
                // Size comes from the field name's prefix: crystals a 2-unit cube, pillars 3 by 8
                // by 3, ground 400 by 1 by 200, end walls 80 by 40 by 2, anything else a 6-unit
                // cube.
                Vector3 size = field.StartsWith("crystal") ? new Vector3(2, 2, 2)
                    : field.StartsWith("pillar") ? new Vector3(3, 8, 3)
                    : field.StartsWith("ground") ? new Vector3(400, 1, 200)
                    : field.StartsWith("endWall") ? new Vector3(80, 40, 2)
                    : new Vector3(6, 6, 6);
                // Transform fields get three children 10 wide and 20, 40 and 60 high, and no
                // collider or content component.
                if (type == typeof(Transform))
                {
                    for (int i = 0; i < 3; i++)
                        Model(new GameObject("Building" + i), new Vector3(10, 20 + 20 * i, 10)).transform.SetParent(root.transform, false);
                    return;
                }
                Model(root, size);
                root.AddComponent<BoxCollider>();
                // Added by Type and then cast, so the type must derive from LevelContentObj.
                var obj = (LevelContentObj)root.AddComponent(type);
                Wire.Set(obj, "coordsGoComponent", root.AddComponent<CoordsTr>());
                if (obj is Crystal crystal)
                {
                    root.layer = ContentLayer;
                    crystal.spectrumCoeff = 1f;
                    // The effect prefab's root gets a particle renderer with the shared material
                    // and a color reaction; the ParticleSystem added last is what the crystal
                    // holds.
                    crystal.effect_prefab = Engine.CreatePrefab("CrystalBurst", burst =>
                    {
                        burst.AddComponent<ParticleSystemRenderer>().sharedMaterial = material;
                        var reaction = burst.AddComponent<SpectrumColorReaction>();
                        reaction.gradient = new Gradient();
                        reaction.colorName = "_MainCol";
                        reaction.lerpSpeed = 10;
                    }).AddComponent<ParticleSystem>();
                }
                else if (obj is Pillar)
                    root.layer = ContentLayer;
                else if (obj is Room room)
                    room.size = size;
            });
            // Returns the Transform for Transform fields, else the component of the requested
            // type, so the value fits the field it is set on.
            prefab = type == typeof(Transform) ? go.transform : go.GetComponent(type);
            contentPrefabs[key] = prefab;
            return prefab;
        }

        /// <summary>
        /// A car: the SplineCar with its coordinates, a model with body and four wheels, the
        /// displace effect, and the content detector sweeping on the content layer.
        /// </summary>
        static SplineCar Car(string codename, Vector3 body, float wheelRadius)
        {
            return Engine.CreatePrefab(codename, go =>
            {
                var car = go.AddComponent<SplineCar>();
                car.Codename = codename;
                car.wheelRadius = wheelRadius;
                var coords = go.AddComponent<CoordsTr>();
                Wire.Set(car, "coordsGoComponent", coords);

                // The model container holds the body and wheels under the root, and the displace
                // effect is added to it.
                car.modelContainer = new GameObject("Model").transform;
                car.modelContainer.SetParent(go.transform, false);
                var bodyModel = Model(new GameObject("Body"), body);
                bodyModel.transform.SetParent(car.modelContainer, false);
                bodyModel.gameObject.AddComponent<ColoredCarBody>();
                car.wheels = new CarWheel[4];
                for (int i = 0; i < 4; i++)
                {
                    var wheel = Wire.Add<CarWheel>("Wheel" + i, car.modelContainer);
                    // Even indices go left and odd right; the first two sit in front and the last
                    // two behind, at a third of the length. Car_0 (2, 1, 4) puts wheel 0 at (-1,
                    // 0, 1.33) and wheel 3 at (1, 0, -1.33).
                    wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -body.x / 2 : body.x / 2, 0, i < 2 ? body.z / 3 : -body.z / 3);
                    Wire.Set(wheel, "rotationAxis", Vector3.right);
                    // Thin (0.3) along x, the axis it turns on, and two radii on y and z, so
                    // Car_0's wheels are 0.8 across.
                    Model(wheel.gameObject, new Vector3(0.3f, wheelRadius * 2, wheelRadius * 2));
                    wheel.gameObject.AddComponent<ColoredCarWheelDisk>();
                    car.wheels[i] = wheel;
                }
                Wire.Set(car, "displaceEffect", car.modelContainer.gameObject.AddComponent<DisplaceEffect>());
                go.AddComponent<CarColorSetter>();

                var detector = Wire.Add<TrackContentDetector>("ContentDetector", go.transform);
                detector.coordsTr = coords;
                // 1 << 9 = 512 selects only the content layer.
                detector.mask = 1 << ContentLayer;
                detector.radius = 1.5f;
                // The detector's collider matches the body size.
                detector.gameObject.AddComponent<BoxCollider>().size = body;
                Wire.Set(car, "contentDetector", detector);
            }).GetComponent<SplineCar>();
        }

        /// <summary>
        /// Because the cube is 1 unit, the local scale equals the size in units; returns the
        /// renderer for callers such as Waves.
        /// </summary>
        static MeshRenderer Model(GameObject go, Vector3 size)
        {
            go.AddComponent<MeshFilter>().sharedMesh = cube;
            go.transform.localScale = size;
            var renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = material;
            return renderer;
        }

        /// <summary>The placeholder for missing art: a unit cube.</summary>
        static Mesh Cube()
        {
            var mesh = new Mesh { name = "Cube" };
            var v = new Vector3[8];
            for (int i = 0; i < 8; i++)
                v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
            mesh.vertices = v;
            // Twelve triangles, two per face, over those eight corners.
            mesh.triangles = new[]
            {
                0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4,
                2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5
            };
            return mesh;
        }
    }
}
