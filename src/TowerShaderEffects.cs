/*
 * Gives a tower model the same build animation and selection highlight as Tower, with no combat
 * logic. Start spawns the build effect, sweeps each renderer's _height upward in its own coroutine
 * and plays the build sound. Update switches the highlight values every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerShaderEffects : MonoBehaviour
{
    public GameObject towerBuildEffect;

    void Start()
    {
        // Replaces the prefab reference with a child instance, which the coroutines move and later
        // destroy.
        towerBuildEffect = Instantiate(towerBuildEffect, transform);
        towerBuildEffect.transform.position = transform.position;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach(Renderer rend in renderers)
        {
            StartCoroutine(BuildTowerEffects(rend.material, rend == renderers[0]));
        }

        SoundList.instance.TowerBuild();
    }

    /// <summary>
    /// Eases _height from -1 toward 2.1 and ends once it passes 2. Only the first renderer's
    /// coroutine carries the build effect up toward 3 units above the tower, and the effect is
    /// destroyed when a sweep ends.
    /// </summary>
    IEnumerator BuildTowerEffects(Material mat, bool movesEffect)
    {
        mat.SetFloat("_height", -1);

        while (mat.GetFloat("_height") < 2)
        {
            if (movesEffect) towerBuildEffect.transform.position = Vector3.Lerp(towerBuildEffect.transform.position, (transform.position + Vector3.up * 3), 0.8f * Time.deltaTime);
            mat.SetFloat("_height", Mathf.Lerp(mat.GetFloat("_height"), 2.1f, 0.8f * Time.deltaTime));
            yield return 0;
        }
        if (towerBuildEffect)
        {
            Destroy(towerBuildEffect);
        }
        yield return 0;
    }


    void Update()
    {

        UpdateSelectionShader();
    }

    void UpdateSelectionShader()
    {
        // Selected: _EdgeSpread 15 and _Power 2 on every child material; otherwise 0 and 15.
        if (SelectionManager.instance.currentSelection == gameObject)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers)
            {
                rend.material.SetFloat("_EdgeSpread", 15);
                rend.material.SetFloat("_Power", 2);
            }
        }
        else
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers)
            {
                rend.material.SetFloat("_EdgeSpread", 0);
                rend.material.SetFloat("_Power", 15);
            }
        }
    }
}
