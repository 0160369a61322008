/*
 * Fills a level with crystals, pillars, arks, cells, hex cells and mons from one pass over
 * BeatMap, queuing every spawn on the base timeline, and then adds the end wall. The per-beat
 * choices (which line a crystal uses, whether a pillar appears) come from a System.Random seeded
 * by the spline, so the same seed and beat map give the same choices. The positions of cells, hex
 * cells and mons come from UnityEngine.Random when their actions run. Crystals, pillars and arks
 * follow beats, while cells, hex cells and mons are spaced by elapsed seconds.
 */
using MusicRacer.LevelModules.LevelContents;
using System;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    public class SeekerContentCreator : LevelContentGeneratorBase
	{
        public LevelContentObj ark0_prefab;
        public LevelContentObj cell_prefab;
        /// <summary>
        /// Minimum gap in seconds between cells: a cell spawns once more than this has passed since
        /// the previous one.
        /// </summary>
        public float cellStep;
        public LevelContentObj hexCell_prefab;
        public float hexCellStep;
        /// <summary>
        /// Range for a hex cell's distance from the spline point in the XY plane.
        /// </summary>
        public float hexCellNormOffset_min;
        public float hexCellNormOffset_max;
        public LevelContentObj mon_prefab;
        public float monStep;
        /// <summary>
        /// Mon placement ranges: the radial distance in the XY plane here, and the shift along z
        /// below.
        /// </summary>
        public float monNormOffset_min;
        public float monNormOffset_max;
        public float monForwOffset_min;
        public float monForwOffset_max;

        public override void PreGenerateContent()
        {
            base.PreGenerateContent();

            var randGen = new System.Random(PointsCreator.GetSeed());

            // The largest beat value, used as the reference for the ark threshold.
            var maxBeted = Mathf.Max(BeatMap);
            var lastCell = 0f;
            var lastHexCell = 0f;
            var lastMon = 0f;
            var lastLineIndex = 0;
            var lastCrystalSec = 0f;
            for (int i = 0; i < BeatMap.Length; i++)
            {
                // The index maps to a spline parameter in 0..1 and to seconds; for example, with
                // 101 entries and a 200 s track, i = 50 gives t = 0.5 and t_sec = 100.
                var t = (float)i / (BeatMap.Length - 1);
                var t_sec = t * TrackLengthInSec;
                // Samples within deadZone seconds of either end produce nothing at all, including
                // cells and mons.
                if (t_sec <= deadZone || t_sec >= TrackLengthInSec - deadZone)
                    continue;

                if (BeatMap[i] > 0f)
                {
                    var newIndex = lastLineIndex;
                    // Crystals closer than 0.2 s to the previous one are dropped.
                    if (t_sec - lastCrystalSec > 0.2f)
                    {
                        for (int j = 0; j < 10; j++)
                            newIndex = randGen.Next(0, lines.Length);
                        while (Math.Abs(newIndex - lastLineIndex) > 1)
                            for (int j = 0; j < 10; j++)
                                newIndex = randGen.Next(0, lines.Length);

                        CreateCrystal(t, t_sec, lines[newIndex]);
                        lastCrystalSec = t_sec;
                        // Where the normal's z component is below 0.3, a pillar is added with a
                        // one-in-five chance, on a line different from the crystal's.
                        if (PointsCreator.GetNormal(t).z < 0.3f && randGen.Next(0, 5) == 0)
                        {
                            var randIndex = randGen.Next(0, lines.Length);
                            while (randIndex == newIndex)
                                randIndex = randGen.Next(0, lines.Length);

                            CreatePillar(t, t_sec, lines[randIndex]);
                        }
                    }
                    // When the crystal was dropped, newIndex still equals lastLineIndex, so the
                    // line is unchanged.
                    lastLineIndex = newIndex;
                }

                // For example, with a maximum of 1.0 an ark appears for every sample above 0.6,
                // independent of the crystal spacing.
                if (BeatMap[i] > maxBeted * 0.6f)
                {
                    CreateArk(t, t_sec, 0f);
                }

                // With cellStep 3, the first cell comes at the first processed sample past 3 s,
                // and each later one after a further gap of more than 3 s.
                if (t_sec - lastCell > cellStep)
                {
                    CreateCell(t, t_sec);
                    lastCell = t_sec;
                }

                if (t_sec - lastHexCell > hexCellStep)
                {
                    CreateHexCell(t, t_sec);
                    lastHexCell = t_sec;
                }

                if (t_sec - lastMon > monStep)
                {
                    CreateMon(t, t_sec);
                    lastMon = t_sec;
                }
            }

            CreateEndWall();
        }

        /// <summary>
        /// An ark is queued six seconds before its beat and destroyed 1.5 s after it; the caller
        /// passes offset 0, so it sits on the spline point.
        /// </summary>
        private void CreateArk(float t, float t_sec, float offset)
        {
            ActionTimelineObj.Add(() =>
            {
                var obj = UnityEngine.Object.Instantiate(ark0_prefab);
                ContentManager.AddObj(obj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(obj.gameObject);
                    }, t_sec + 1.5f);

                obj.CoordsGoComponent.Coords = Coords;
                obj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + PointsCreator.GetTangent(t) * offset;

                Vector3 tangent = PointsCreator.GetBitangent(t);
                Vector3 normal = PointsCreator.GetNormal(t);

                obj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(tangent, normal);

                var spectrums = obj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 6f);
            
        }

        /// <summary>
        /// Mons are queued 30 s ahead and removed 7.5 s after their time, the longest window in
        /// this class.
        /// </summary>
        private void CreateMon(float t, float t_sec)
        {
            ActionTimelineObj.Add(() =>
            {
                var monObj = UnityEngine.Object.Instantiate(mon_prefab);
                monObj.CoordsGoComponent.Coords = Coords;
                ContentManager.AddObj(monObj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(monObj.gameObject);
                    }, t_sec + 7.5f);

                // Rolling Vector3.up around z by a random angle gives a random unit direction in
                // the XY plane; for example, 90° gives (-1, 0, 0).
                Vector3 randPoint = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.value * 360)) * Vector3.up;
                MathUtilsUnity.Vector3d pos = (MathUtilsUnity.Vector3d)randPoint * UnityEngine.Random.Range(monNormOffset_min, monNormOffset_max);
                // The z shift runs along the fixed forward axis of the coordinate system, not
                // along the spline tangent.
                pos += MathUtilsUnity.Vector3d.forward * UnityEngine.Random.Range(monForwOffset_min, monForwOffset_max);

                monObj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + pos;
                monObj.CoordsGoComponent.RotationInCoords = Quaternion.identity;

                var spectrums = monObj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 30f);
        }

        /// <summary>
        /// Hex cells are queued four seconds ahead and destroyed one second after their time.
        /// </summary>
        private void CreateHexCell(float t, float t_sec)
        {
            ActionTimelineObj.Add(() =>
            {
                var cellObj = UnityEngine.Object.Instantiate(hexCell_prefab);
                ContentManager.AddObj(cellObj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(cellObj.gameObject);
                    }, t_sec + 1f);

                // This uses the same random XY direction as mons, and it also serves as the up
                // axis of the hex cell's rotation below.
                Vector3 randPoint = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.value * 360)) * Vector3.up;

                cellObj.CoordsGoComponent.Coords = Coords;
                MathUtilsUnity.Vector3d randOffset = (MathUtilsUnity.Vector3d)randPoint * UnityEngine.Random.Range(hexCellNormOffset_min, hexCellNormOffset_max);
                // Unlike crystals, the tangent is added unscaled, which moves the cell one tangent
                // length along the spline.
                cellObj.CoordsGoComponent.PosInCoords = randOffset + PointsCreator.GetPoint(t) + PointsCreator.GetTangent(t);
                cellObj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(Vector3.forward, randPoint);

                var col = cellObj.GetComponent<BoxCollider>();
                // The box uses the collider's world extents at the object's current transform. The
                // cell's own collider is ignored by the check below, and any other hit is enough
                // to move the cell, since every hit writes the same position.
                Collider[] overl = Physics.OverlapBox(cellObj.transform.position, col.bounds.extents, cellObj.transform.rotation);
                for (int j = 0; j < overl.Length; j++)
                    if (overl[j] != col)
                        cellObj.CoordsGoComponent.PosInCoords = new MathUtilsUnity.Vector3d(0, -9999999, 0);// т.к. объект крутится и стоит с краю стены, то он может залезать внутрь стен за пределами трека, поэтому убираем; как правило, это редкий случай, можно не беспокоится о начальной позиции

                var spectrums = cellObj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 4f);
        }

        /// <summary>
        /// Plain cells are queued four seconds ahead, destroyed one second after their time, and
        /// placed one tangent length past the spline point with a fixed rotation and no random
        /// offset.
        /// </summary>
        private void CreateCell(float t, float t_sec)
        {
            ActionTimelineObj.Add(() =>
            {
                var cellObj = UnityEngine.Object.Instantiate(cell_prefab);
                ContentManager.AddObj(cellObj);
                if (t_sec < TrackLengthInSec - deadZone * 2 * 8)
                    ActionTimelineObj.Add(() =>
                    {
                        UnityEngine.Object.Destroy(cellObj.gameObject);
                    }, t_sec + 1f);

                cellObj.CoordsGoComponent.Coords = Coords;
                cellObj.CoordsGoComponent.PosInCoords = PointsCreator.GetPoint(t) + PointsCreator.GetTangent(t);
                cellObj.CoordsGoComponent.RotationInCoords = Quaternion.LookRotation(Vector3.forward, Vector3.up);

                var spectrums = cellObj.GetComponentsInChildren<SoundUtils.ISpectrumObserver>();
                foreach (var item in spectrums)
                    item.SpectrumFlowMonoBeh = _spectrumFlow;
            }, t_sec - 4f);
        }
    }
}
