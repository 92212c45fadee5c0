/*
 * Cycles this object's material through shader1, shader2 and shader3, then back to shader1. Awake
 * publishes the instance through the static Instance field.
 */
using UnityEngine;

public class ShaderTest : MonoBehaviour
{
    public Shader shader1;
    public Shader shader2;
    public Shader shader3;

    public static ShaderTest Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ChangeShader()
    {
        // This edits sharedMaterial, so every renderer that uses the material changes. A shader
        // that is none of the three is left as it is.
        if(GetComponent<Renderer>().sharedMaterial.shader == shader1)
        {
            GetComponent<Renderer>().sharedMaterial.shader = shader2;
        }
        else if (GetComponent<Renderer>().sharedMaterial.shader == shader2)
        {
            GetComponent<Renderer>().sharedMaterial.shader = shader3;
        }
        else if (GetComponent<Renderer>().sharedMaterial.shader == shader3)
        {
            GetComponent<Renderer>().sharedMaterial.shader = shader1;
        }
    }
}
