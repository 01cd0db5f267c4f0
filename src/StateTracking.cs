/*
 * Each BeginMenu call alternates between starting the child ScreenTyping's TypeIn and TypeOff
 * coroutines by name. It begins with TypeIn, since menuOn starts false.
 */
using UnityEngine;

public class StateTracking : MonoBehaviour
{
    ScreenTyping typer;
    Animator menuAnim;
    bool menuOn;

    void Awake()
    {
        typer = GetComponentInChildren<ScreenTyping>();
    }

    public void BeginMenu(){
       if(!menuOn){
           typer.StartCoroutine("TypeIn");
            menuOn = true;
       }else{
            typer.StartCoroutine("TypeOff");
            menuOn = false;
       }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
