// The scene that the two scripts were made for, as the Unity engine would load it.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Clip checks these names in this order and returns the first that is playing. The Animation stub
/// keeps a single playing name, so at most one of them matches.
/// </summary>
public class Scene {
    private static readonly string[] clips = { "Idle", "RunningInplace", "CarryingRun", "FlyingInplace", "Carrying", "Punch", "Kick", "Pick", "LOSE", "WIN" };

    public readonly GameObject hero = new GameObject("Super_Hero");
    public readonly GameObject kickButton = new GameObject("KickButton");
    public readonly GameObject punchButton = new GameObject("PunchButton");
    public readonly GameObject joystick = new GameObject("Joystick");
    public readonly GameObject thumbArea = new GameObject("ThumbArea");
    public readonly GameObject thumbFinger = new GameObject("ThumbFinger");
    public readonly CharacterController character;
    public readonly Animation animation;
    public readonly AnimationControllerExt controller;
    public readonly JoystickCircleForWeb stick;
    public readonly GUITexture area;
    public readonly GUITexture finger;
    private readonly object[] scripts;

    public Scene() {
        // The screen size is set first because every pixel number the tests use is measured
        // against 1920 by 1080. The left button is cleared because Input is static, so a press
        // left by an earlier scene would otherwise still be held.
        Screen.SetResolution(1920, 1080, false);
        Input.mouseButtons[0] = false;
        character = hero.AddComponent<CharacterController>();
        animation = hero.AddComponent<Animation>();
        controller = hero.AddComponent<AnimationControllerExt>();
        controller.animationTarget = animation;
        controller.player = hero;
        controller.kickButton = kickButton;
        controller.punchButton = punchButton;
        stick = joystick.AddComponent<JoystickCircleForWeb>();
        // Both thumbs hang under the joystick object, the area first and the finger second, so a
        // search of the joystick's children finds them in that order.
        area = AddThumb(thumbArea, 0.8F);
        finger = AddThumb(thumbFinger, 0.6F);
        // Only the area is scaled; the finger keeps the default scale of 1.
        thumbArea.transform.localScale = new Vector3(0.1F, 0.1F, 1F);
        // Set and Command take the first script with a matching member, so the hero's controller
        // wins over the joystick when both declare one.
        scripts = new object[] { controller, stick };
    }

    private GUITexture AddThumb(GameObject thumb, float alpha) {
        thumb.transform.parent = joystick.transform;
        // Both thumbs start at a quarter of the screen's width and half its height; the tests read
        // 0.25 as 480 of 1920 pixels.
        thumb.transform.position = new Vector3(0.25F, 0.5F, 0F);
        GUITexture texture = thumb.AddComponent<GUITexture>();
        texture.color = new Color(1F, 1F, 1F, alpha);
        return texture;
    }

    // A public field of either script, as the scene's saved settings would set it; false when none
    // has that name. Vectors and rectangles are numbers split by commas.
    public bool Set(string name, string value) {
        // GetField with only a name matches public fields, instance or static.
        object script = scripts.FirstOrDefault(s => s.GetType().GetField(name) != null);
        if (script == null)
            return false;
        FieldInfo field = script.GetType().GetField(name);
        Type type = field.FieldType;
        // Enums and primitives are parsed whole. Any other type is split into floats:
        // "0.5,0,0.5,1" gives four numbers for a Rect and "0.1,0" gives two for a Vector2. A
        // number that does not parse throws FormatException to the caller.
        float[] n = type.IsPrimitive || type.IsEnum ? null : value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        // Any type that is not an enum, a primitive or Vector2 is built as a Rect, so it needs
        // four numbers. Enum.Parse matches member names case-sensitively.
        field.SetValue(script, type.IsEnum ? Enum.Parse(type, value)
            : type.IsPrimitive ? Convert.ChangeType(value, type, CultureInfo.InvariantCulture)
            : type == typeof(Vector2) ? new Vector2(n[0], n[1])
            : new Rect(n[0], n[1], n[2], n[3]));
        return true;
    }

    public void Frame() {
        // The hero is listed first, so within a frame the hero's controller runs Start and Update
        // before the joystick's script does.
        MonoBehaviour.PlayFrame(0.1F, hero, kickButton, punchButton, joystick, thumbArea, thumbFinger);
    }

    // press X Y, release, velocity X Y Z, or the name of a public method of either script.
    public void Command(string line) {
        // press needs two numbers and velocity needs three, and a missing word makes Number throw.
        // A method name followed by extra words still calls the method.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        // A blank line changes nothing, so the caller's frame that follows only lets 0.1 s pass.
        if (words.Length == 0)
            return;
        if (words[0] == "press") {
            // The button stays held until release, so a later press while it is held moves the
            // pointer as a drag.
            Input.mouseButtons[0] = true;
            Input.mousePosition = new Vector3(Number(1), Number(2), 0F);
        }
        else if (words[0] == "release")
            Input.mouseButtons[0] = false;
        else if (words[0] == "velocity")
            character.velocity = new Vector3(Number(1), Number(2), Number(3));
        else {
            // Only public, parameterless instance methods declared on the script's own class
            // count, so inherited members such as StopAllCoroutines cannot be reached this way.
            object script = scripts.FirstOrDefault(s => Method(s, words[0]) != null);
            if (script == null)
                Console.WriteLine("no method " + words[0] + " on the hero's controller or the joystick");
            else
                Method(script, words[0]).Invoke(script, null);
        }
    }

    private static MethodInfo Method(object script, string name) {
        return script.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
    }

    // The hero's playing clip, or null.
    public string Clip() {
        return clips.FirstOrDefault(animation.IsPlaying);
    }

    public string State() {
        string clip = Clip();
        Vector3 position = thumbArea.transform.position;
        // The invariant culture keeps a dot as the decimal sign. The indexer is read only when a
        // clip plays, because reading it for a name creates that name's state.
        return string.Create(CultureInfo.InvariantCulture,
            $"joystick force {stick.outputForce:F2} angle {stick.outputAngleRad:F2} alpha {area.color.a:F2} {finger.color.a:F2} inset {finger.pixelInset.x:F2} {finger.pixelInset.y:F2} area {position.x:F2} {position.y:F2} active {joystick.activeSelf}"
            + $" | hero {clip ?? "none"} {(clip == null ? 0F : animation[clip].speed):F2} kick {kickButton.activeSelf} punch {punchButton.activeSelf} pitch {hero.transform.eulerAngles.x:F2} maxForwardSpeed {controller.maxForwardSpeed:F2} enabled {controller.enabled}");
    }
}
