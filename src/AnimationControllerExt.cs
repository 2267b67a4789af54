/*
 * Picks and plays the character's legacy Animation clips each frame from its CharacterController's
 * horizontal speed and a set of public state flags. Other code toggles the flags through the
 * paired True/False methods, and marks attack or defence presses through the Start/End methods.
 * Update reads all of them to choose a clip, set the player object's x rotation and show or hide
 * the kick and punch buttons. Start must run before Update, because Update reads the cached
 * controller.
 */
using UnityEngine;

[System.Serializable]
public class AnimationControllerExt : MonoBehaviour {
    public Animation animationTarget;
    
    public GameObject player;
    public GameObject kickButton;
    public GameObject punchButton;
    
    public float maxForwardSpeed = 6; // Maximum speed forward
    public float maxBackwardSpeed = 3; // Maximum speed backward
    public float maxSidestepSpeed = 4; // Maximum speed sideways

    private CharacterController character;
    private Transform thisTransform;

    private bool jumping = false;
    private int minUpwardSpeed = 2; // Minimum speed to play jump animation
    
    public bool isFly = false;  
    public bool punch = false;
    public bool kick = false;
    public bool carry = false;
    public bool pick = false;
    
    //additional values
    private byte buttonAStatus = 255; //-1
    private byte buttonBStatus = 255; //-1
    
    // Use this for initialization
    public void Start () {
        // The CharacterController must be on this same object, because Update reads its velocity
        // every frame.
        character = (CharacterController)GetComponent(typeof(CharacterController));
        thisTransform = transform;
    }

    public void OnEndGame () {
        // Disabling the component stops Update, so clips, pitch and button visibility stay as they
        // were last set.
        this.enabled = false;
    }

    public void playAnimationAttackStart() {
        animationTarget.CrossFade("LOSE");
        // While this is 1, a stationary Update returns early, so the LOSE crossfade is not
        // replaced by Idle until playAnimationAttackEnd sets it to 0.
        buttonAStatus = 1;
    }
    
    public void playAnimationAttackEnd() {
        buttonAStatus = 0;
    }
    
    public void playAnimationDefenceStart() {
        // buttonBStatus holds the WIN crossfade the same way, through the early return in Update.
        animationTarget.CrossFade("WIN");
        
        buttonBStatus = 1;
    }
    
    public void playAnimationDefenceEnd() {
        buttonBStatus = 0;
    }
    public void TrueFly() {
        isFly = true;
    }
    public void FalseFly() {
        isFly = false;
    }

    public void PunchTrue() {
        punch = true;
    }
    public void PunchFalse() {
        punch = false;
    }

    public void KickTrue()
    {
        kick = true;
    }
    public void KickFalse()
    {
        kick = false;
    }
    public void CarryTrue()
    {
        carry = true;
    }
    public void CarryFalse()
    {
        carry = false;
    }
    public void PickTrue()
    {
        pick = true;
    }
    public void PickFalse()
    {
        pick = false;
    }
    // Update is called once per frame
    public void Update () {

        // This runs every frame, so it overrides any other SetActive on these two buttons.
        if( isFly || carry)
        {
            kickButton.SetActive(false);
            punchButton.SetActive(false);
        }
        else 
        {
            kickButton.SetActive(true);
            punchButton.SetActive(true);
        }
        // Calculate actual motion
        Vector3 movement = character.velocity;       
               
        
        // Calculate the velocity relative to this transform
        // (this allows the character to preserve momentum when it's rotated)
        Vector3 relativeVelocity = movement;
        // This copy is still world-space velocity with its vertical part dropped; for example, a
        // velocity of (3, 5, 4) gives a moveSpeed of 5.
        relativeVelocity.y = 0;
        float moveSpeed = relativeVelocity.magnitude;

        float up = Vector3.Dot(thisTransform.up, movement);
        
        
        float animationSpeedPercent = 0;
        
        // Any nonzero horizontal speed counts as moving.
        if (moveSpeed > 0) // Dead zone
        {
            // The value uses the cap set on the previous moving frame. For example, moveSpeed 5
            // over 10 gives 0.5, and Lerp(0.25, 1, 0.5) gives a clip speed of 0.625, since Lerp
            // clamps its third argument to 0..1.
            animationSpeedPercent = Mathf.Clamp(Mathf.Abs(moveSpeed / maxForwardSpeed), 0F, maxForwardSpeed);
            
            
            if(isFly)
            {
                // The cap is rewritten here and in the ground branch, so the inspector value only
                // matters until the first moving frame.
                maxForwardSpeed = 15f;
                


                //stop player running anim.
                if ( carry)
                {
                    // Carrying while flying plays no clip and pitches the player 50 degrees on x
                    // instead.
                    animationTarget.Stop();
                    var vectTemp = player.transform.eulerAngles;
                    vectTemp.x = 50f;
                    player.transform.eulerAngles = vectTemp;
                }
                else
                {
                    animationTarget["FlyingInplace"].speed = Mathf.Lerp (0.25F, 1F, animationSpeedPercent);
                    animationTarget.CrossFade("FlyingInplace");
                }
            }
            else
            {
                // On the ground the pitch is put back to 0, undoing the 50 degrees set while
                // flying and carrying.
                var vectTemp = player.transform.eulerAngles;
                vectTemp.x = 0;
                player.transform.eulerAngles = vectTemp;
                
                maxForwardSpeed = 10f;
                
                
                if ( carry)
                {
                    animationTarget["CarryingRun"].speed = Mathf.Lerp (0.25F, 1F, animationSpeedPercent);
                    animationTarget.CrossFade("CarryingRun");
                    // The speed is set again after the crossfade, so this clip plays at 1.2.
                    animationTarget["CarryingRun"].speed = 1.2f;
                }
                else
                {
                    animationTarget["RunningInplace"].speed = Mathf.Lerp (0.25F, 1F, animationSpeedPercent);
                    animationTarget.CrossFade("RunningInplace");
                    animationTarget["RunningInplace"].speed = 1.2f;
                }
            }
        }
        else {
            // The attack flag is checked before the defence flag; either one keeps the current
            // clip while the character stands still.
            if(moveSpeed == 0 && buttonAStatus == 1)
                return;
                
            if(moveSpeed == 0 && buttonBStatus == 1)
                return;

            // The order is punch, then kick, then pick, then the state poses. The state poses
            // apply only to an object named "Super_Hero"; any other object keeps its current clip
            // when idle.
            if (punch)
                animationTarget.CrossFade("Punch");
            else if(kick)
                animationTarget.CrossFade("Kick");
            else if (pick)
                animationTarget.CrossFade("Pick");
            else if(gameObject.name == "Super_Hero")
            {

                if( carry && !isFly)
                    animationTarget.CrossFade("Carrying");
                else if(carry && isFly)
                {
                    animationTarget.Stop();
                    var vectTemp = player.transform.eulerAngles;
                    vectTemp.x = 50f;
                    player.transform.eulerAngles = vectTemp;
                }
                else if(isFly)
                {
                    // Flying in place keeps the player upright and loops the flight clip.
                    var vectTemp = player.transform.eulerAngles;
                    vectTemp.x = 0;
                    player.transform.eulerAngles = vectTemp;
                    
                    animationTarget.CrossFade("FlyingInplace");
                }
                else
                {
                    var vectTemp = player.transform.eulerAngles;
                    vectTemp.x = 0;
                    player.transform.eulerAngles = vectTemp;
                    
                    animationTarget.CrossFade("Idle");
                }
            }
        }
    }
}
