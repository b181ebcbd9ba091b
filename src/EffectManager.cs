/*
 * Spawns particle effect prefabs, looked up by ID in a serialized list, and places them from a
 * transform or from explicit values. It also keeps a static cache of shaders by name, which Awake
 * fills from serialized shaders and ShaderFind fills on demand. Every static entry point returns
 * silently when there is no instance or the ID gives no prefab. A prefab with AutoDeleteParticle
 * is taken from ObjectPoolManager, and any other prefab is instantiated fresh. Call parents
 * effects under viewParent, which SetViewParent can replace, while CallWithBoss parents them under
 * the calling transform so they move with it.
 */
using System.Collections.Generic;
using UnityEngine;
using Rensaren;

public class EffectManager : Singleton<EffectManager>
{
    /// <summary>
    /// Static, so cached shaders outlive any one instance, and Awake and ShaderFind both read and
    /// fill it.
    /// </summary>
    static Dictionary<string, Shader> shaderList = new Dictionary<string, Shader>();

    [SerializeField]
    Scriptableobject_Particle particleList;

    [SerializeField]
    Transform viewParent;
    
    [SerializeField]
    private Shader[] loadShader;

    protected override void Awake()
    {
        base.Awake();

        // Only the first shader with a given name is kept, and names already cached, including by
        // earlier instances, are skipped.
        for(int i = 0; i < loadShader.Length; i++)
        {
            if (!shaderList.ContainsKey(loadShader[i].name))
            {
                shaderList.Add(loadShader[i].name, loadShader[i]);
            }
        }
    }

    public static void SetViewParent(GameObject target)
    {
        if (Singleton<EffectManager>.Instance == null)
            return;

        // target must not be null, because its transform is read directly.
        Singleton<EffectManager>.Instance.viewParent = target.transform;
    }

    public static void Call(int effectID, Transform callObjTrans, bool isBullet = false, ObjectShot.Parent shotParent = ObjectShot.Parent.Enemy)
    {
        if (Singleton<EffectManager>.Instance == null)
            return;

        GameObject go = Singleton<EffectManager>.Instance.particleList.GetGameObject(effectID);
        if (go == null) return;

        // The shooter side is written onto the prefab's own components before spawning, so a copy
        // made by Instantiate carries the value.
        if (go.GetComponent<ObjectShot_ExplosionPlayer>() != null)
        {
            go.GetComponent<ObjectShot_ExplosionPlayer>().shotParent = shotParent;
        }
        if (go.GetComponent<ObjectShot_ExplosionMissile>() != null)
        {
            go.GetComponent<ObjectShot_ExplosionMissile>().shotP = shotParent;
        }

        GameObject rtGo = null;

        if (go.GetComponent<AutoDeleteParticle>() == null)
        {
            rtGo = GameObject.Instantiate(go);
        }
        else
        {
            rtGo = ObjectPoolManager.GetObject(go);
        }

        rtGo.SetActive(true);
        // worldPositionStays is false, but the world position is overwritten just below anyway.
        rtGo.transform.SetParent(Singleton<EffectManager>.Instance.viewParent, false);

        // Position is copied in world space, while scale and rotation copy the caller's local
        // values and now apply relative to viewParent.
        rtGo.transform.position = callObjTrans.position;
        rtGo.transform.localScale = callObjTrans.localScale;
        rtGo.transform.localRotation = callObjTrans.localRotation;

        // Bullet effects move 1 unit along world -z and 5 up, keeping the caller's rotation; other
        // effects drop that rotation and get a 90-degree turn about x instead.
        if (isBullet)
        {
            rtGo.transform.Translate(Vector3.back * 1, Space.World);
            rtGo.transform.Translate(Vector3.up * 5, Space.World);
        }
        else
        {
            rtGo.transform.localRotation = new Quaternion();
            rtGo.transform.Rotate(90, 0, 0);
        }
    }

    /// <summary>
    /// The effect becomes a child of callObjTrans and is lifted by upHeight along world y, so a
    /// caller at (3,0,5) with upHeight 2 puts it at (3,2,5). Because it is a child, the copied
    /// local scale and rotation compound with the caller's own.
    /// </summary>
    public static void CallWithBoss(int effectID, Transform callObjTrans, float upHeight,bool withRotation = true)
    {
        if (Singleton<EffectManager>.Instance == null)
            return;

        GameObject go = Singleton<EffectManager>.Instance.particleList.GetGameObject(effectID);
        if (go == null) return;

        GameObject rtGo = null;

        if (go.GetComponent<AutoDeleteParticle>() == null)
        {
            rtGo = GameObject.Instantiate(go);
        }
        else
        {
            rtGo = ObjectPoolManager.GetObject(go);
        }

        rtGo.SetActive(true);
        rtGo.transform.SetParent(callObjTrans, false);

        rtGo.transform.position = callObjTrans.position;
        rtGo.transform.position += new Vector3(0,1,0)*upHeight;
        rtGo.transform.localScale = callObjTrans.localScale;
        rtGo.transform.localRotation = withRotation ? callObjTrans.localRotation : Quaternion.identity;
    }

    /// <summary>
    /// Same as the float overload, but the offset vector is added as is in world space.
    /// </summary>
    public static void CallWithBoss(int effectID, Transform callObjTrans, Vector3 upHeight, bool withRotation = true)
    {
        if (Singleton<EffectManager>.Instance == null)
            return;

        GameObject go = Singleton<EffectManager>.Instance.particleList.GetGameObject(effectID);
        if (go == null) return;

        GameObject rtGo = null;

        if (go.GetComponent<AutoDeleteParticle>() == null)
        {
            rtGo = GameObject.Instantiate(go);
        }
        else
        {
            rtGo = ObjectPoolManager.GetObject(go);
        }

        rtGo.SetActive(true);
        rtGo.transform.SetParent(callObjTrans, false);

        rtGo.transform.position = callObjTrans.position;
        rtGo.transform.position += upHeight;
        rtGo.transform.localScale = callObjTrans.localScale;
        rtGo.transform.localRotation = withRotation ? callObjTrans.localRotation : Quaternion.identity;
    }

    /// <summary>
    /// Unlike the transform overload, rot is applied as local Euler angles under viewParent, no
    /// shot-parent value is set on the prefab, and the bullet offset is the same.
    /// </summary>
    public static void Call(int effectID, Vector3 pos, Vector3 rot, Vector3 sca, bool isBullet = false)
    {
        if (Singleton<EffectManager>.Instance == null)
            return;

        GameObject go = Singleton<EffectManager>.Instance.particleList.GetGameObject(effectID);
        if (go == null) return;

        GameObject rtGo = null;

        if (go.GetComponent<AutoDeleteParticle>() == null)
        {
            rtGo = GameObject.Instantiate(go);
        }
        else
        {
            rtGo = ObjectPoolManager.GetObject(go);
        }

        rtGo.SetActive(true);
        rtGo.transform.SetParent(Singleton<EffectManager>.Instance.viewParent, false);

        rtGo.transform.position = pos;
        rtGo.transform.localScale = sca;
        rtGo.transform.localEulerAngles = rot;

        if(isBullet)
            {
                rtGo.transform.Translate(Vector3.back * 1, Space.World);
                rtGo.transform.Translate(Vector3.up * 5, Space.World);
            }
    }



    /// <summary>
    /// Shader.Find returns null for an unknown name, and that null is cached too, so later calls
    /// return null without searching again.
    /// </summary>
    public static Shader ShaderFind(string findName)
    {
        #region new
        if (!shaderList.ContainsKey(findName) )
        {
            shaderList.Add(findName, Shader.Find(findName));
        }

        return shaderList[findName];
        #endregion
    }
}
