/// <summary>
/// Chooses the curve that turns the finger's drag distance into the joystick's output force.
/// </summary>
public enum OutputForceType { Linear, Cubic, Exponential }
