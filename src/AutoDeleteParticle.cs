/*
 * Removes a particle effect once its main duration has passed after each enable. It returns the
 * object to ObjectPoolManager when the pool tracks it and destroys it otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDeleteParticle : MonoBehaviour
{
    ParticleSystem paricleSystem;

    private void OnEnable()
    {
        if (paricleSystem == null)
        {
            paricleSystem = GetComponent<ParticleSystem>();
        }
        StartCoroutine(IEInvoke(paricleSystem.main.duration));
    }

    private void OnDisable() {
        // Stopping the timer here lets a pooled object start it again from zero on its next
        // enable.
        StopAllCoroutines();
    }

    IEnumerator IEInvoke(float time)
    {
        yield return new WaitForSeconds(time);

        Delete();
    }

    public void Delete()
    {
        if (ObjectPoolManager.isCheck(this.gameObject)) {
            ObjectPoolManager.DeActive(this.gameObject);
        } else {
            Destroy(this.gameObject);
        }
    }
}
