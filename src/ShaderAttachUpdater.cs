/*
 * Once in Awake, replaces each material's shader on this object's renderers with the one
 * EffectManager.ShaderFind returns for that shader's current name.
 */
using UnityEngine;

public class ShaderAttachUpdater : MonoBehaviour {

    void Awake()
    {
        MeshRenderer _mr = gameObject.GetComponent<MeshRenderer>();

        if (_mr != null)
        {
            int max = _mr.materials.Length;

            for (int i = 0; i < max; i++)
            {
                _mr.materials[i].shader = EffectManager.ShaderFind(_mr.materials[i].shader.name);
            }
        }

        // Passing true also includes inactive children, and the result includes this object's own
        // renderer.
        MeshRenderer[] _mrs = gameObject.transform.GetComponentsInChildren<MeshRenderer>(true);

        for (int i = 0; i < _mrs.Length; i++)
        {
            int max = _mrs[i].materials.Length;

            for (int j = 0; j < max; j++)
            {
                _mrs[i].materials[j].shader = EffectManager.ShaderFind(_mrs[i].materials[j].shader.name);
            }
        }

        ParticleSystemRenderer _pr = gameObject.GetComponent<ParticleSystemRenderer>();

        if (_pr != null)
        {
            // This changes the shared material, so every user of that material asset sees the new
            // shader.
            _pr.sharedMaterial.shader = EffectManager.ShaderFind(_pr.sharedMaterial.shader.name);
        }
    }










}
