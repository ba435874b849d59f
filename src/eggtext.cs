/*
 * Stops this object's Animator and sets the scene light named "Directional Light" to intensity and
 * bounce intensity 0.5.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using XLua;



public class eggtext : MonoBehaviour {
    
    public void setvalue() {

        gameObject.GetComponent<Animator>().Stop();

        GameObject.Find("Directional Light").GetComponent<Light>().intensity=0.5f;
       GameObject.Find("Directional Light").GetComponent<Light>().bounceIntensity=0.5f;

    }
}
