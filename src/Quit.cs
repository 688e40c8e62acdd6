/*
 * Quits the application from a coroutine started in Start, after waiting for the end of five
 * frames.
 */
using UnityEngine;
using System.Collections;

public class Quit : MonoBehaviour {
  

  void Start(){

    StartCoroutine(DoQuit());
  }

  IEnumerator DoQuit() {
    // Wait for five frames
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();

    // Finally, request application quit
    Application.Quit();
  }
}
