using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class JoystickCircleForWeb : MonoBehaviour {
    private Component[] thumbComponents;
    private GUITexture guiThumbArea;
    private GUITexture guiThumbFinger;
    
    private Transform transformThumbArea; //will store the transform of thumb area
    private Transform transformThumbFinger; //will store the transform of thumb finger
    
    public bool isDynamicLocation = true; //if its true, then thumb area will locate on touch position
    public Vector2 touchOffsetRatio = new Vector2(0f,0f); //thumb location offset for platform other than screen, for example, Mobile
    private Vector2 touchOffset;  //in process, it will store the real value of offset, equal to X * touchOffsetRatio.x , Y * touchOffsetRatio.y
    
    //define available area for joystick to response
    //include position X , position Y , width, height (it is not 4 corner, inconsist usage in GUITexture)
    public Rect areaAvailableRatio = new Rect(0F,0F,0.5F,1F);
    private Rect areaAvailable; //will store the real value of available area , equal to X * areaAvailableRatio.x, etc
    
    public bool isThumbAreaAlwaysVisible = false; //will always draw thumb area?
    public bool isThumbFingerAlwaysVisible = false; 
    
    
    //duration that logic will change thumb area visibility
    public float timeFadeInThumbArea = 0.4F;
    public float timeFadeOutThumbArea = 0.4F;
    public float timeFadeInThumbFinger = 0.4F;
    public float timeFadeOutThumbFinger = 0.4F;
    public float timeReturnBackOrigin = 0.2F;
    
    //define the max range that thumb finger will go. If it go beyond it, thumb finger will restrain at edge of max range.
    public float radiusThumbAreaRatio;
    private float radiusThumbArea;
    
    private Vector2 positionInitialThumbArea; //will store the central position of thumb area
    
    //you can change output behavior of thumb finger by change OutputType
    public OutputForceType forceOutputType = OutputForceType.Linear;
    public float outputAngleRad; //will store angle by Rad  ,  notice - sin and Cos seem inconsistent since the default camera is not normal use.
    public float outputForce; //will store force = distance between thumb area center and thumb finger / max distance  
    
    private int lastFingerId = -1; //for Mobile touch
    private bool isResetPreviously = true; 
    
    private float alphaInitialThumbArea;
    private float alphaInitialThumbFinger;
    
    private Touch touch; //for Mobile touch
    private Vector2 touchPositionFinger;
    private bool isHitOnRect;
    private bool hasTouchOnButton;
    //end of variable definition
    
    
    //it will work as a constructor in traditional language
    public void Start () {
        // Relies on child order: the first GUITexture found is the thumb area and the second is
        // the finger. At least two are required; fewer throws here.
        thumbComponents = GetComponentsInChildren(typeof(GUITexture));
        guiThumbArea = (GUITexture)thumbComponents [0];
        guiThumbFinger = (GUITexture)thumbComponents [1];
        
        // Authored alphas are kept before hiding, so each fade-in restores the designer's value
        // rather than full opacity.
        alphaInitialThumbArea = guiThumbArea.color.a;
        alphaInitialThumbFinger = guiThumbFinger.color.a;

        transformThumbArea = guiThumbArea.transform;
        transformThumbFinger = guiThumbFinger.transform;

        // Ratios become pixels. With the default (0, 0, 0.5, 1) on 1920x1080 the active area is
        // the left half: x 0, y 0, width 960, height 1080.
        areaAvailable.x = areaAvailableRatio.x * Screen.width;
        areaAvailable.y = areaAvailableRatio.y * Screen.height;
        areaAvailable.width = areaAvailableRatio.width * Screen.width;
        areaAvailable.height = areaAvailableRatio.height * Screen.height;
        
        touchOffset = new Vector2(touchOffsetRatio.x * Screen.width, touchOffsetRatio.y * Screen.height);
        //if user does not provide the radius, then we use the diameter (x direction) as the max range of thumb finger
        radiusThumbArea = (radiusThumbAreaRatio > 0)?(radiusThumbAreaRatio * Screen.width):( transformThumbArea.localScale.x * Screen.width / 2); 
                
        // A GUITexture transform position is in viewport units (0..1), so it is scaled to pixels
        // to match mouse coordinates.
        positionInitialThumbArea = new Vector2(transformThumbArea.position.x * Screen.width, transformThumbArea.position.y * Screen.height);
        
        //if user let always visible == false, then dont show it!
        if (!isThumbAreaAlwaysVisible) 
        {
            Color c = guiThumbArea.color;
            c.a = 0;
            guiThumbArea.color = c;
        }
        
        if (!isThumbFingerAlwaysVisible) 
        {
            Color c2 = guiThumbFinger.color;
            c2.a = 0;
            guiThumbFinger.color = c2;
        }
    }

    public void Disable() {
        gameObject.active = false;
    }

    //it will work as a function - Reset - when finger is lifted
    public void Reset() {
        // The finger glides back over time, but the outputs below are zeroed at once, so readers
        // see no input on this same frame.
        StartCoroutine(ReturnBackThumbFingerToOrigin(timeReturnBackOrigin));
        
        outputForce = 0;
        outputAngleRad = 0;
        // Back to -1 so the next press inside the area is treated as a new touch.
        lastFingerId = -1;
                
        if (!isThumbAreaAlwaysVisible) 
            StartCoroutine(FadeOutCoroutine(guiThumbArea, timeFadeOutThumbArea, 0F));
        
        if (!isThumbFingerAlwaysVisible) 
            StartCoroutine(FadeOutCoroutine(guiThumbFinger, timeFadeOutThumbFinger, 0F));
    }

    //this coroutine can wait for a number of time to setup thumb finger back to origin.
    public IEnumerator ReturnBackThumbFingerToOrigin(float timeToReturnBack) {
        float initialPositionX = guiThumbFinger.pixelInset.x; //actual pixel inset
        float initialPositionY = guiThumbFinger.pixelInset.y;
        float time = 0;
        
        // timePercent is clamped, so the last step lands the inset exactly at 0. With a duration
        // of 0 the first step divides to infinity, which clamps to 1 and snaps back.
        while(time <= timeToReturnBack) {
            time += Time.deltaTime;
            float timePercent = Mathf.Clamp(time / timeToReturnBack, 0F, 1F);
            
            //expect smoothly interpolate pixel inset (+= (final)*timePercent)
            Rect insetX = guiThumbFinger.pixelInset;
            insetX.x = initialPositionX + (0F - initialPositionX) * timePercent;
            guiThumbFinger.pixelInset = insetX;
            Rect insetY = guiThumbFinger.pixelInset;
            insetY.y = initialPositionY + (0F - initialPositionY) * timePercent;
            guiThumbFinger.pixelInset = insetY;
            
            yield return null;
        }
    }

    //will set thumb area at given location, used when isDynamicLocation = true
    //add both transformThumbFinger & Area in the codes
    public void showThumbArea(Vector2 centerPositionThumbArea) {
        //calculate from x,y, otherwise it will receive z axis value
        float viewPortX = centerPositionThumbArea.x / Screen.width; 
        // Pixels are divided by screen size to get viewport units: (480, 540) on 1920x1080 gives
        // (0.25, 0.5). The z value is left as it was.
        float viewPortY = centerPositionThumbArea.y / Screen.height;
        Vector3 areaPositionX = transformThumbArea.position;
        areaPositionX.x = viewPortX;
        transformThumbArea.position = areaPositionX;
        Vector3 areaPositionY = transformThumbArea.position;
        areaPositionY.y = viewPortY;
        transformThumbArea.position = areaPositionY;
        
        Vector3 fingerPositionX = transformThumbFinger.position;
        fingerPositionX.x = viewPortX;
        transformThumbFinger.position = fingerPositionX;
        Vector3 fingerPositionY = transformThumbFinger.position;
        fingerPositionY.y = viewPortY;
        transformThumbFinger.position = fingerPositionY;
        
        //update thumb area center position
        positionInitialThumbArea = centerPositionThumbArea;
    }

    // will set thumb finger at any pixel inside available area, as long as it is not outside the thumb area (range of max distance)
    public void showThumbFinger(Vector2 touchPositionFinger) {
        //calculate distance between thumb area center & click position, and calculate angle
        float releativeDistance = Vector2.Distance (touchPositionFinger, positionInitialThumbArea);
        
        //releative vector & angle
        outputAngleRad = Mathf.Atan2(touchPositionFinger.x - positionInitialThumbArea.x , touchPositionFinger.y - positionInitialThumbArea.y);
        
        //finger touch point is within thumb area, so we update the position of it
        if (releativeDistance <= radiusThumbArea) {
            //linear Y = Kx + B, and current B = 0
            if (forceOutputType == OutputForceType.Linear) { //linear
                // Inside the radius the force is in 0..1. At half the radius it is 0.5.
                outputForce = releativeDistance / radiusThumbArea; 
            }
            else if (forceOutputType == OutputForceType.Cubic) {//cubic
                // At half the radius this gives 0.25.
                outputForce = (releativeDistance * releativeDistance) / (radiusThumbArea * radiusThumbArea);
            }
            else if (forceOutputType == OutputForceType.Exponential) { //expent
                // At half the radius this gives (e^0.5 - 1) / (e - 1) ≈ 0.377. At the edge it
                // gives 1.
                outputForce = (Mathf.Exp(releativeDistance / radiusThumbArea) - 1) / (Mathf.Exp(1) - 1);
            }
            else {
                // outputForce keeps its previous value here, but the finger still moves.
                print("Error - Unknown output force Type " + forceOutputType);
            }
            Rect insetX = guiThumbFinger.pixelInset;
            // The inset is the pixel offset from the area centre, so the finger sits right under
            // the cursor.
            insetX.x = touchPositionFinger.x - positionInitialThumbArea.x;
            guiThumbFinger.pixelInset = insetX;
            Rect insetY = guiThumbFinger.pixelInset;
            insetY.y = touchPositionFinger.y - positionInitialThumbArea.y;
            guiThumbFinger.pixelInset = insetY;
        }
        else { //finger touch point is out of thumb area / max range, it will follow angle to restrain at thumb area max radius
            // Past the radius the force stays at 1 and the finger is pinned on the circle in the
            // drag direction. With radius 100 and a far drag to the right, the inset is (100, 0).
            outputForce = 1F;

            //use sin cosine to calculate the pixel offset position, in GUITexture the pixelInset is relateively to the center of the axis.
            Rect insetX = guiThumbFinger.pixelInset;
            insetX.x = radiusThumbArea * Mathf.Sin(outputAngleRad);
            guiThumbFinger.pixelInset = insetX;
            Rect insetY = guiThumbFinger.pixelInset;
            insetY.y = radiusThumbArea * Mathf.Cos(outputAngleRad);
            guiThumbFinger.pixelInset = insetY;
        }
    }
    
    //this coroutine can wait for time (timeFadeIn) to fade in given GUITexture
    public IEnumerator FadeInCoroutine(GUITexture guiTextureForFadeIn, float timeFadeIn, float alphaAfterFadeIn) {
        float alphaInitial = guiTextureForFadeIn.color.a;
        float time = 0;
        // This steps every 0.01 s instead of every frame.
        while(time <= timeFadeIn) {
            time += Time.deltaTime;
            float timePercent = (time - 0F) / timeFadeIn;
            var alpha = alphaInitial + (alphaAfterFadeIn - alphaInitial) * timePercent;
            var colorTemp = guiTextureForFadeIn.color;
            colorTemp.a = alpha;
            guiTextureForFadeIn.color = colorTemp;
            yield return new WaitForSeconds(0.01f);
        }
        // timePercent is not clamped and can pass 1 on the last step, so this sets the exact
        // target alpha.
        var colorTemp2 = guiTextureForFadeIn.color;
        colorTemp2.a = alphaAfterFadeIn;
        guiTextureForFadeIn.color = colorTemp2;
    }

    //this coroutine can wait for time (timeFadeOut) to fade out given Gui
    public IEnumerator FadeOutCoroutine(GUITexture guiTextureForFadeOut, float timeFadeOut, float alphaAfterFadeOut) {
        // The fade starts from the current alpha, so it continues from wherever a running fade-in
        // had reached.
        float alphaInitial = guiTextureForFadeOut.color.a;
        float time = 0;
        while(time <= timeFadeOut) {
            time += Time.deltaTime;
            float timePercent = (time - 0F) / timeFadeOut;
            var alpha = alphaInitial- ( alphaInitial - alphaAfterFadeOut) * timePercent;
            var colorTemp = guiTextureForFadeOut.color;
            colorTemp.a = alpha;
            guiTextureForFadeOut.color = colorTemp;
            yield return null;
        }
        var colorTemp2 = guiTextureForFadeOut.color;
        colorTemp2.a = alphaAfterFadeOut;
        guiTextureForFadeOut.color = colorTemp2;
    }
    
    //mainly to delegate according to user's input mode, it will call showThumbFinger () and showThumbArea ()
    public void Update() {
        //Web use mouse botton
        if (Input.GetMouseButton(0)) 
        {
            hasTouchOnButton = false;
            // The offset is removed so the cursor is compared in the same pixel space as
            // areaAvailable.
            touchPositionFinger = Input.mousePosition - (Vector3)touchOffset;
            isHitOnRect = areaAvailable.Contains(touchPositionFinger);
            
            //touch condition 1: on rect and on touch
            if (isHitOnRect && lastFingerId == -1) {
                hasTouchOnButton = true;
                lastFingerId = 0;
                isResetPreviously = false;
                StopAllCoroutines();
                
                if (!isThumbAreaAlwaysVisible) 
                    StartCoroutine(FadeInCoroutine(guiThumbArea, timeFadeInThumbArea, alphaInitialThumbArea));
                
                if (!isThumbFingerAlwaysVisible) 
                    StartCoroutine(FadeInCoroutine(guiThumbFinger, timeFadeInThumbFinger, alphaInitialThumbFinger));
                
                //isDynamic means that we will dynamically locate thumb area
                if (isDynamicLocation) 
                    showThumbArea(touchPositionFinger);
                else 
                    showThumbFinger(touchPositionFinger);
                
            }
            //touch condition 2: on rect and touch already going on.
            else if (isHitOnRect && lastFingerId == 0) {
                hasTouchOnButton = true;
                showThumbFinger(touchPositionFinger);
            }
            //condition 3, touch on other rect, touch not on Area.
            else if (lastFingerId == 0) {
                // Dragging out of the area ends the drag as if the button were released.
                Reset();
                isResetPreviously = true;
            }
        }
        //else non touch screen
        else if (!isResetPreviously) {
            Reset();
            isResetPreviously = true;
        }
    }
}
