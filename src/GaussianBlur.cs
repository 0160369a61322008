/*
 * Camera image effect: OnRenderImage copies the frame into temporary render textures, optionally
 * downsampled, and runs passes 1 and 2 of material back and forth iteration times. It then gives
 * that result and the original frame to opMaterial, which draws the destination using dofIllum and
 * dofOffset. material is created lazily on the first render, and both materials are destroyed in
 * OnDestroy.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class GaussianBlur : MonoBehaviour
{
    public float dofOffset;
    public float dofIllum = 1.5f;

    public enum DownSampleMode
    {
        Off,
        Half,
        Quarter,
    }

    [SerializeField]
    private DownSampleMode _downSampleMode = DownSampleMode.Quarter;

    [SerializeField, Range(0, 8)]
    private int iteration = 4;

    [SerializeField]
    private Shader shader;

    [SerializeField]
    private Shader opShader;

    private Material material;
    private Material opMaterial;

    void OnEnable()
    {
        // Made on the first enable only and released in OnDestroy.
        if (opMaterial == null)
        {
            opMaterial = new Material(opShader);
        }
    }

    void OnDestroy()
    {
        if (material != null)
        {
            DestroyImmediate(material);
        }
        if (opMaterial != null)
        {
            DestroyImmediate(opMaterial);
        }
    }

    void Update()
    {
        // Switches the component off on its first Update, so OnRenderImage runs only until then;
        // enabling it again repeats the cycle.
        enabled = false;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (material == null)
        {
            material = new Material(shader);
            material.hideFlags = HideFlags.HideAndDontSave;
        }

        opMaterial.SetFloat("_DofIllum", dofIllum);
        opMaterial.SetFloat("_DofOffset", dofOffset);

        RenderTexture rt_B, rt_A;
        // Sizes use integer division, so a 1920x1080 source gives 960x540 in Half and 480x270 in
        // Quarter; only Quarter copies through pass 0 of material.
        if (_downSampleMode == DownSampleMode.Half)
        {
            rt_B = RenderTexture.GetTemporary(source.width / 2, source.height / 2);
            rt_A = RenderTexture.GetTemporary(source.width / 2, source.height / 2);
            Graphics.Blit(source, rt_B);
        }
        else if (_downSampleMode == DownSampleMode.Quarter)
        {
            rt_B = RenderTexture.GetTemporary(source.width / 4, source.height / 4);
            rt_A = RenderTexture.GetTemporary(source.width / 4, source.height / 4);
            Graphics.Blit(source, rt_B, material, 0);
        }
        else
        {
            rt_B = RenderTexture.GetTemporary(source.width, source.height);
            rt_A = RenderTexture.GetTemporary(source.width, source.height);
            Graphics.Blit(source, rt_B);
        }
        // Each round runs pass 1 from rt_B into rt_A and pass 2 back into rt_B, so the result
        // always ends in rt_B; with iteration 0, rt_B holds only the first copy.
        for (int i = 0; i < iteration; i++)
        {
            rt_A.DiscardContents();
            Graphics.Blit(rt_B, rt_A, material, 1);
            rt_B.DiscardContents();
            Graphics.Blit(rt_A, rt_B, material, 2);
        }

        opMaterial.SetTexture("_A", rt_B);
        opMaterial.SetTexture("_B", source);
        Graphics.Blit(null, destination, opMaterial);

        RenderTexture.ReleaseTemporary(rt_B);
        RenderTexture.ReleaseTemporary(rt_A);
    }
}
