using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Custom Overlay")]
[ExecuteInEditMode]
public class CustomOverlay : PostEffectsBase
{
    public float intensity = 1.0f; //0.0 - 1.0, used for master brightness
    public Texture2D texture; //Texture being used for overlay
    public Shader overlayShader;
    public Color color; //control for the overlay texture color
    public float fade_to_black = 0.0f; //0 - 1.0, used for overlay blackness

    /// <summary>
    /// Separate from the component's enabled state; starts on.
    /// </summary>
    private bool _active = true;

    //receives and sets intensity from external source
    public override void receive_intensity(float intensity)
    {
        this.intensity = intensity;
    }
    //receives and sets black fade param from external source
    public override void receive_blackness(float blk)
    {
        fade_to_black = blk;
    }
    public override void disable_me()
    {
        _active = false;
        Debug.Log("Overlay Disabled");
    }
    public override void enable_me()
    {
        _active = true;
        Debug.Log("Overlay Enabled");
    }

    private Material overlayMaterial;

    //cleanup on disable
    public override void OnDisable()
    {
        // CheckResources assigns the material again on the next render, so destroying it here is
        // only cleanup.
        if(overlayMaterial)
            DestroyImmediate(overlayMaterial);
    }

    //checks to make sure device supports rendertextures, uses shader, etc.
    public override bool CheckResources()
    {
        CheckSupport(false);

        overlayMaterial = CheckShaderAndCreateMaterial(overlayShader, overlayMaterial);

        if(!isSupported)
            ReportAutoDisable();
        return isSupported;
    }
    //sets shader params, blits final destination to camera
    public override void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // When switched off with disable_me, the frame is copied through untouched, and the
        // short-circuit skips CheckResources entirely.
        if(!_active || !CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }

        // Parameters are pushed every frame, so values from receive_intensity or receive_blackness
        // take effect on the next rendered frame.
        overlayMaterial.SetFloat("_Intensity", intensity);
        overlayMaterial.SetTexture("_Overlay", texture);
        overlayMaterial.SetColor("_Modifier", color);
        overlayMaterial.SetFloat("_Blackness", fade_to_black);

        Graphics.Blit(source, destination, overlayMaterial);
    }

    public override void Main()
    {
    }
}
