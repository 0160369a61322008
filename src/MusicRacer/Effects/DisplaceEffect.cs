/*
 * Drives a vertex-displacement and dissolve shader across all child renderers. At start it hides
 * the renderers and rewrites each distinct mesh so that every triangle's vertices store the
 * triangle's centroid in their colour and one random vector in their tangent. It then shows the
 * renderers again. Each frame it sends three floats to every material: _DispCoeff, _Dissolve and
 * _UseDissolve. _DispCoeff comes from a decaying pulse started by Blow and a floor set by the
 * spectrum sum passed to UpdateSpectrum. _UseDissolve eases toward the state set by
 * SetDissolveState.
 */
using MusicRacer.Characters;

using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

using Random = UnityEngine.Random;

namespace MusicRacer.Effects
{
    public class DisplaceEffect : MonoBehaviour
    {
        /// <summary>
        /// Sets both the pulse height that Blow uses and the per-renderer displacement cap;
        /// renderers under a CarWheel get one tenth of it.
        /// </summary>
        public float dispBlow = 0.01f;
        public float dispSpectrumCoeff = 1;
        public float dispSpectrumThreshold = 1;
        public float dispSpectrumMax = 1;
        public float dispDampCoeff;
        public bool dissolveState;
        public float dissolveSpeed;
        public float dissolveCurr;
        public float dissolveMin = -10;
        public float dissolveMax = 10;
        public float useDissolve;
        public bool canDetachTriangles;

        private bool _detachTriangles;
        private float dispCoeff;
        private float dispCoeffTarget;
        private MeshRenderer[] renderers;
        private float spectrum_sum;
        private float[] blowCoeffs;

        public bool DetachTriangles
        {
            get { return _detachTriangles; }
            set
            {
                _detachTriangles = value;
                // True is refused unless canDetachTriangles is set. The value is read only while
                // meshes are rebuilt in Start, so changing it later does not alter meshes already
                // built.
                if (!canDetachTriangles)
                {
                    _detachTriangles = false;
                }
            }
        }

        public void UpdateSpectrum(float spectrum_sum)
        {
            this.spectrum_sum = spectrum_sum;
        }

        public void Blow()
        {
            // Only the target jumps. UpdateEffects eases dispCoeff toward that target while the
            // target itself decays back to 0, which makes a short pulse.
            dispCoeffTarget = dispBlow;
        }

        public void SetDissolveState(bool state)
        {
            dissolveState = state;
        }

        public void SetDissolveState(bool state, float delay)
        {
            // The coroutine runs on this component, so disabling or destroying the component
            // cancels the pending change.
            StartCoroutine(SetDissolveStateDelayed(state, delay));
        }

        private IEnumerator SetDissolveStateDelayed(bool state, float delay)
        {
            yield return new WaitForSeconds(delay);
            SetDissolveState(state);
        }

        /// <summary>
        /// Renderers stay hidden until every mesh is rewritten, which takes one frame per distinct
        /// mesh. Update already runs during that wait, which works because renderers and blowCoeffs
        /// are filled before the first yield.
        /// </summary>
        IEnumerator Start()
        {
            renderers = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = false;
            }

            blowCoeffs = new float[renderers.Length];
            for (int i = 0; i < blowCoeffs.Length; i++)
            {
                blowCoeffs[i] = dispBlow;
            }

            for (int i = 0; i < renderers.Length; i++)
            {
                // Renderers anywhere under a CarWheel are capped at a tenth of dispBlow, so the
                // wheels barely displace.
                if (renderers[i].GetComponentInParent<CarWheel>() != null)
                {
                    blowCoeffs[i] = dispBlow * 0.1f;
                }
            }

            yield return SetColorsToCentroid();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = true;
            }
            UpdateEffects();
        }

        private void Update()
        {
            UpdateEffects();
        }

        private void UpdateEffects()
        {
            // The target decays toward 0 at twice the rate at which dispCoeff follows it.
            dispCoeffTarget = Mathf.Lerp(dispCoeffTarget, 0, dispDampCoeff * Time.deltaTime * 2);
            dispCoeff = Mathf.Lerp(dispCoeff, dispCoeffTarget, dispDampCoeff * Time.deltaTime);
            // This is the spectrum floor. With coeff 1, threshold 1 and max 1, a sum of 1.5 gives
            // 0.5, so dispCoeff cannot fall below 0.5. A sum under the threshold gives a negative
            // floor, which has no effect, and the floor never exceeds dispSpectrumMax.
            dispCoeff = Mathf.Max(dispCoeff, Mathf.Min(dispSpectrumMax, spectrum_sum * dispSpectrumCoeff - dispSpectrumThreshold));

            // useDissolve eases between 0 and 1, while dissolveCurr is passed to the shader
            // unchanged.
            useDissolve = Mathf.Lerp(useDissolve, dissolveState ? 1 : 0, dissolveSpeed * 5 * Time.deltaTime);

            for (int i = 0; i < renderers.Length; i++)
            {
                // Reading .materials gives this renderer its own material instances, so these
                // values stay off shared assets.
                Material[] materials = renderers[i].materials;
                for (int j = 0; j < materials.Length; j++)
                {
                    // For example, dispCoeff 0.5 with dispBlow 0.01 sends 0.01 to the body and
                    // 0.001 to the wheels.
                    float _currDispCoeff = Mathf.Min(dispCoeff, blowCoeffs[i]);
                    materials[j].SetFloat("_DispCoeff", _currDispCoeff);
                    materials[j].SetFloat("_Dissolve", dissolveCurr);
                    materials[j].SetFloat("_UseDissolve", useDissolve);
                }
            }
        }

        IEnumerator SetColorsToCentroid()
        {
            MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
            // Filters are grouped by shared mesh so each distinct mesh is processed once and the
            // result is reused by all of its filters.
            Dictionary<Mesh, List<MeshFilter>> dict = new Dictionary<Mesh, List<MeshFilter>>();
            for (int i = 0; i < meshFilters.Length; i++)
            {
                Mesh _sharedMesh = meshFilters[i].sharedMesh;
                if (!dict.ContainsKey(_sharedMesh))
                {
                    List<MeshFilter> _filters = new List<MeshFilter>();
                    _filters.Add(meshFilters[i]);
                    dict.Add(_sharedMesh, _filters);
                }
                else
                {
                    dict[_sharedMesh].Add(meshFilters[i]);
                }
            }

            foreach (var kv in dict)
            {
                // Reading .mesh on the first filter gives that filter its own copy, so the
                // imported asset stays untouched.
                Mesh mesh = kv.Value[0].mesh;
                mesh.name = UnityEngine.Random.value.ToString();

                if (DetachTriangles)
                {
                    ProcessMeshDetached(mesh);
                }
                else
                {
                    ProccessMesh(mesh);
                }

                // The other filters that used the same asset are pointed at the processed copy.
                for (int i = 1; i < kv.Value.Count; i++)
                {
                    kv.Value[i].mesh = mesh;
                }
                // Processing one mesh per frame spreads the cost over several frames.
                yield return new WaitForEndOfFrame();
            }
        }

        void ProccessMesh(Mesh mesh)
        {
            int[] tris = mesh.triangles;
            Vector3[] vertices = mesh.vertices;
            Color[] colors = new Color[mesh.vertexCount];
            Vector4[] tangents = new Vector4[mesh.vertexCount];

            // One random vector inside the unit ball is drawn per triangle, up front, so the
            // parallel loop only reads them.
            Vector3[] randVectors = new Vector3[tris.Length / 3];
            for (int i = 0; i < randVectors.Length; i++)
            {
                randVectors[i] = Random.insideUnitSphere;
            }

            // Each triangle writes its centroid as RGB with alpha 0 into its three vertices. For
            // example, vertices (0,0,0), (3,0,0) and (0,3,0) give the colour (1,1,0,0). A vertex
            // shared by several triangles keeps the values of whichever triangle writes last.
            Parallel.For(0, tris.Length / 3, delegate (int i)
            {
                int vert0 = tris[i * 3];
                int vert1 = tris[i * 3 + 1];
                int vert2 = tris[i * 3 + 2];

                Color _col = new Color((vertices[vert0].x + vertices[vert1].x + vertices[vert2].x) / 3,
                                    (vertices[vert0].y + vertices[vert1].y + vertices[vert2].y) / 3,
                                    (vertices[vert0].z + vertices[vert1].z + vertices[vert2].z) / 3, 0);

                lock (colors)
                {
                    colors[vert0] = _col;
                    colors[vert1] = _col;
                    colors[vert2] = _col;

                    // Converting a Vector3 to a Vector4 sets w to 0.
                    Vector4 _tangent = randVectors[i];
                    tangents[vert0] = _tangent;
                    tangents[vert1] = _tangent;
                    tangents[vert2] = _tangent;
                }
            });


            mesh.colors = colors;
            mesh.tangents = tangents;
        }

        void ProcessMeshDetached(Mesh mesh)
        {
            int[] map;
            // The mesh data is rebuilt through DetachTriangles and then Combine before colouring,
            // and ToMesh later writes it back into the same mesh.
            MeshUtilsUnity.MeshData_f _meshData = MeshUtilsUnity.MeshHelper_f.Combine(MeshUtilsUnity.MeshHelper_f.DetachTriangles(new MeshUtilsUnity.MeshData_f(mesh)), out map);
            int[] tris = _meshData.triangles;
            Vector3[] vertices = _meshData.vertices;
            Vector3[] randVectors = new Vector3[tris.Length / 3];
            for (int i = 0; i < randVectors.Length; i++)
            {
                randVectors[i] = Random.insideUnitSphere;
            }

            Color[] colors = new Color[_meshData.vertices.Length];
            Vector4[] tangents = new Vector4[_meshData.vertices.Length];

            // This fills the same per-triangle centroid colours and random vectors as
            // ProccessMesh, using the rebuilt vertex arrays.
            Parallel.For(0, tris.Length / 3, delegate (int i)
            {
                int vert0 = tris[i * 3];
                int vert1 = tris[i * 3 + 1];
                int vert2 = tris[i * 3 + 2];

                Color _col = new Color((vertices[vert0].x + vertices[vert1].x + vertices[vert2].x) / 3,
                                    (vertices[vert0].y + vertices[vert1].y + vertices[vert2].y) / 3,
                                    (vertices[vert0].z + vertices[vert1].z + vertices[vert2].z) / 3, 0);

                colors[vert0] = _col;
                colors[vert1] = _col;
                colors[vert2] = _col;

                Vector4 _tangent = randVectors[i];
                tangents[vert0] = _tangent;
                tangents[vert1] = _tangent;
                tangents[vert2] = _tangent;
            });

            _meshData.colors = colors;
            _meshData.ToMesh(mesh);
            // Tangents are assigned after ToMesh, onto the mesh that ToMesh has just filled.
            mesh.tangents = tangents;
        }
    }
}
