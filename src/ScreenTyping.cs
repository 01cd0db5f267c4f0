/*
 * Types msg into the TextMeshPro label one character at a time after startDelay. The tutorial
 * sound plays until the last character appears or the object is disabled. TypeOff erases the text
 * in reverse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ScreenTyping : MonoBehaviour
{
	TextMeshProUGUI textComp;
	public string msg = "Replace";
    public Coroutine typing;
    public float startDelay = 2f;
    public float typeDelay = 0.01f;

    void Start()
    {
	    StartTyping();
    }

    public void StartTyping(){
      SoundList.instance.TutorialSound();
      typing = StartCoroutine(TypeIn());
      // Assigned after the coroutine starts, which still works because TypeIn runs only up to its
      // first wait before this line.
      textComp = GetComponent<TextMeshProUGUI>();
    }

    void OnDisable() {
      StopTyping();    
    }
    public void StopTyping(){
      if(SoundList.instance){
        SoundList.instance.tutorialSound.Stop();
      }
      StopCoroutine(typing);
    }

    public IEnumerator TypeIn(){
      yield return new WaitForSeconds(startDelay);
      for (int i = 0; i < msg.Length; i++) {
        textComp.SetText(msg.Substring(0, i + 1));
          yield return new WaitForSeconds(typeDelay);
          if(i == msg.Length - 1){
            StopTyping();
          }
      }
    }
    public IEnumerator TypeOff(){
	    for (int i = msg.Length; i >= 0; i--) {
        textComp.SetText(msg.Substring(0, i));
      	yield return new WaitForSeconds(typeDelay);
	    }
    }
    void Update()
    {

    }
}
