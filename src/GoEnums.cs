using System;


/// <summary>
/// specifies when a tween is updated. Update uses Time.deltaTime. TimeScaleIndependentUpdate uses
/// Time.realtimeSinceStartup - delta from last update for its calculations. Game logic tweens triggered by the elapsed tween should
/// always use Update. 
/// </summary>
public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}


/// <summary>
/// enum that determines what state a tween is in
/// </summary>
public enum GoTweenState
{
	/// <summary>
	/// Running is the first member, so a default-initialised state is Running.
	/// </summary>
	Running, // default
	Paused,
	Complete,
	Destroyed
}


/// <summary>
/// collection of this is passed to GoHelpers.duplicatePropertyRuleType to check for
/// duplicate properties (ie, two tweens that affect transform.position)
/// </summary>
public enum GoDuplicatePropertyRuleType
{
	/// <summary>
	/// None has the value 0 and is therefore the default rule.
	/// </summary>
	None,
	RemoveRunningProperty,
	DontAddCurrentProperty
}


/// <summary>
/// used by tweenRepeat to determine how it loops when complete
/// </summary>
public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}


/// <summary>
/// properties a shake tween can affect
/// </summary>
[Flags]
public enum GoShakeType
{
	/// <summary>
	/// Powers of two, so types combine, e.g. Position | Eulers is 5.
	/// </summary>
	Position = 1,
	Scale = 2,
	Eulers = 4
}


/// <summary>
/// used by GoHelpers.log to determine if the message should be logged based on the global GoKit.loglevel setting
/// </summary>
public enum GoLogLevel
{
	None,
	Info,
	Warn,
	Error
}


/// <summary>
/// GoSpline property type
/// </summary>
public enum GoSplineType
{
	/// <summary>
	/// StraightLine is 0 and so the default spline type.
	/// </summary>
	StraightLine,
	QuadraticBezier,
	CubicBezier,
	CatmullRom
}


/// <summary>
/// GoTween lookAt property type
/// </summary>
public enum GoLookAtType
{
	None,
	NextPathNode,
	TargetTransform
}


/// <summary>
/// type of smoothing to use when using lookAtType.NextPathNode
/// </summary>
public enum GoSmoothingType
{
	Lerp,
	Slerp
}
