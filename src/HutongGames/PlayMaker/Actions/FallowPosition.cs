/*
 * Moves the GameObject along a blend of two curve-driven paths that both start at from: animCurveA
 * moves toward targetA, animCurveB toward targetB, and animWeight mixes the two. OnEnter records
 * the start, reads the run length from the last key of animWeight and draws the first frame.
 * OnUpdate then advances a normalized clock and redraws. Once the clock passes the end, the object
 * can snap back to from and then either loops or sends finishEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FB2")]
    [Tooltip("Animates the value of a Float Variable using an Animation Curve.")]
    public class FallowPosition : FsmStateAction
    {
	    [RequiredField]
	    public FsmOwnerDefault gameObject;

	    public FsmBool setStartToCurrentValue;
	    public FsmVector3 from;

	    [Tooltip("The animation curve to use.")]
	    [RequiredField]
	    public FsmAnimationCurve animCurveA;
	    
	    [RequiredField]
	    public FsmVector3 targetA;

	    [Tooltip("The animation curve to use.")]
	    [RequiredField]
	    public FsmAnimationCurve animCurveB;
	    
	    [RequiredField]
	    public FsmVector3 targetB;
	    
	    [RequiredField]
	    public FsmAnimationCurve animWeight;

	    public FsmFloat duration;

	    public FsmBool setEndToFrom;

	    public FsmEvent finishEvent;
	    
	    public Space space;
	    
	    public bool realTime;

	    // internal
	    private float startTime;
	    /// <summary>
	    /// Normalized time: elapsed seconds divided by duration, compared directly with curve key
	    /// times.
	    /// </summary>
	    private float currentTime;
	    /// <summary>
	    /// Time of the last animWeight key; with duration 2 and a last key at 1, a run lasts 2
	    /// seconds.
	    /// </summary>
	    private float endTime;
	    private bool looping; // = false

	    public override void Reset()
	    {
		    setStartToCurrentValue = true;
		    setEndToFrom = true;
		    gameObject = null;
		    from = null;
		    animCurveA = null;
		    targetA = null;
		    animCurveB = null;
		    targetB = null;
		    animWeight = null;
		    finishEvent = null;
		    realTime = false;
		    duration = 1f;
		    space = Space.World;
	    }

	    public override void OnEnter()
	    {
		    GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		    if (go == null)
		    {
			    return;
		    }

		    // record the start value
		    if (setStartToCurrentValue.Value)
			    from.Value = (space == Space.World ? go.transform.position : go.transform.localPosition);

		    startTime = FsmTime.RealtimeSinceStartup;
		    currentTime = 0f;
		    
		    // Without weight keys there is no end time, so the action finishes after recording the
		    // start and never moves the object.
		    if (animWeight == null || animWeight.curve == null || animWeight.curve.keys.Length == 0)
		    {
			    Finish();
			    return;
		    }
		    
		    endTime = animWeight.curve.keys[animWeight.curve.length - 1].time;
		    looping = ActionHelpers.IsLoopingWrapMode(animWeight.curve.postWrapMode);
		    UpdateAnimation();
	    }

	    public override void OnUpdate()
	    {
		    if (realTime)
		    {
			    // Real time is measured from startTime, so it ignores time scale; the other branch
			    // adds up scaled frame time.
			    currentTime = (FsmTime.RealtimeSinceStartup - startTime) / duration.Value;
		    }
		    else
		    {
			    currentTime += Time.deltaTime / duration.Value;
		    }

		    UpdateAnimation();
	    }

	    private void UpdateAnimation()
	    {
		    GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		    if (go == null)
		    {
			    return;
		    }
	    
		    // A missing curve evaluates to 0, which keeps that path at from.
		    float evalA = (animCurveA == null || animCurveA.curve == null) ? 0f : animCurveA.curve.Evaluate(currentTime);
		    float evalB = (animCurveB == null || animCurveB.curve == null) ? 0f : animCurveB.curve.Evaluate(currentTime);
		    float weight = (animWeight.curve.Evaluate(currentTime));

		    // Each path interpolates from the start, and weight 0 follows path A while 1 follows
		    // path B. With evalA 1, evalB 0 and weight 0.25, the object sits three quarters of the
		    // way from from to targetA.
		    Vector3 pointA = Vector3.Lerp(from.Value, targetA.Value, evalA);
		    Vector3 pointB = Vector3.Lerp(from.Value, targetB.Value, evalB);

		    if (space == Space.World)
		    {
			    go.transform.position = Vector3.Lerp(pointA, pointB, weight);
		    }
		    else
		    {
			    go.transform.localPosition = Vector3.Lerp(pointA, pointB, weight);
		    }

		    // stop when done
		    if (currentTime >= endTime)
		    {
			    if (setEndToFrom.Value)
			    {
				    if (space == Space.World)
				    {
					    go.transform.position = from.Value;
				    }
				    else
				    {
					    go.transform.localPosition = from.Value;
				    }
			    }

			    if (looping)
			    {
				    // The overshoot past endTime carries into the next loop rather than restarting
				    // at zero.
				    currentTime = currentTime - endTime;
				    startTime = FsmTime.RealtimeSinceStartup - currentTime;
			    }
			    else if (finishEvent != null)
			    {
				    Fsm.Event(finishEvent);
			    }
		    }
	    }
    }
}
