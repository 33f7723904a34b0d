/*
 * Configures the moving and rotating platform scripts below this object from inspector values,
 * each applied only when its matching Set flag is on. SetValues runs in Awake when SetInAwake is
 * set, or can be called later by other code. Start subscribes FinishLevelMethod to every listed
 * trigger, so any of them freezes the moving platforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeltaElementScript : MonoBehaviour {

	public bool SetInAwake = true;

	public Transform Pivot;

	public bool SetMovePoint1YDistanceFromPivot = false;
	public float MovePoint1YDistanceFromPivot;
	
	public bool SetMovePoint2YDistanceFromPivot = false;
	public float MovePoint2YDistanceFromPivot;

	public bool SetMovePoint2YDistanceFromMovePoint1Y = false;
	public float MovePoint2YDistanceFromMovePoint1Y;

	public bool SetMoveSpeed = false;
	public float MoveSpeed;

	[TooltipAttribute("Time to move from point1.y to point2.y")]
	public bool SetMoveSpeedFromTime = false;
	public float MoveSpeedFromTime;

	public bool SetInitStepIndex = false;
	public int InitStepIndex = 0;

	public bool SetStartFromInitStepIndex = false;
	public bool StartFromInitStepIndex;

	public bool SetChangeDistanceDelay = false;
	public float ChangeDistanceDelay;

	public bool SetRotationAngleSpeed = false;
	public float RotationAngleSpeed;

	[Header("Final trigger")]
	public List<TriggerScript> triggerObjectScriptList;

	
	void Awake () {
		if (SetInAwake) {
			SetValues ();
		}
	}
	
	void Start () {
		if (triggerObjectScriptList != null && triggerObjectScriptList.Count > 0) {
			foreach (TriggerScript triggerObjectScript in triggerObjectScriptList) {
				triggerObjectScript.m_callbackOnTrigger += FinishLevelMethod;
			}
		}

	}


	/// <summary>
	/// When Pivot is unassigned, it becomes the first direct child named exactly Pivot; the point
	/// steps below read Pivot.position, so that child must exist whenever either pivot flag is on.
	/// </summary>
	public void SetValues () {
		if (Pivot == null) {
			foreach (Transform child in transform) {
				if (child.name == "Pivot") {
					Pivot = child;
					break;
				}
			}
		}

		// Point positions are read and written only on the first moving script found, so a point
		// or time flag needs at least one such child with two points; the speed, step and delay
		// flags go to all of them.
		ChangeDistanceFromPointPlatformScript[] changeDistanceScripts = GetComponentsInChildren<ChangeDistanceFromPointPlatformScript> ();

		if (SetMovePoint1YDistanceFromPivot) {
			changeDistanceScripts [0].points [0].transform.position = new Vector3 (changeDistanceScripts [0].points [0].transform.position.x, Pivot.position.y - MovePoint1YDistanceFromPivot, changeDistanceScripts [0].points [0].transform.position.z);
		}

		if (SetMovePoint2YDistanceFromPivot) {
			changeDistanceScripts [0].points [1].transform.position = new Vector3 (changeDistanceScripts [0].points [1].transform.position.x, Pivot.position.y - MovePoint2YDistanceFromPivot, changeDistanceScripts [0].points [1].transform.position.z);
		}

		// This runs after the pivot-based step, so with both flags on it decides point 2, measured
		// down from point 1's y, which may have just moved.
		if (SetMovePoint2YDistanceFromMovePoint1Y) {
			changeDistanceScripts [0].points [1].transform.position = new Vector3 (changeDistanceScripts [0].points [1].transform.position.x, changeDistanceScripts [0].points [0].transform.position.y - MovePoint2YDistanceFromMovePoint1Y, changeDistanceScripts [0].points [1].transform.position.z);
		}

		if (SetMoveSpeed) {
			foreach (ChangeDistanceFromPointPlatformScript changeDistanceScript in changeDistanceScripts) {
				changeDistanceScript.speed = MoveSpeed;
			}
		}

		// Speed is the vertical gap divided by the travel time; e.g. points at y 5 and 2 with
		// MoveSpeedFromTime 1.5 give 3 / 1.5 = 2. Because it runs after SetMoveSpeed, it overrides
		// that value.
		if (SetMoveSpeedFromTime) {
			float speed = Mathf.Abs (changeDistanceScripts [0].points [0].transform.position.y - changeDistanceScripts [0].points [1].transform.position.y) / MoveSpeedFromTime;
			foreach (ChangeDistanceFromPointPlatformScript changeDistanceScript in changeDistanceScripts) {
				changeDistanceScript.speed = speed;
			}
		}

		if (SetInitStepIndex) {
			foreach (ChangeDistanceFromPointPlatformScript changeDistanceScript in changeDistanceScripts) {
				changeDistanceScript.InitStepIndex = InitStepIndex;
			}
		}

		if (SetStartFromInitStepIndex) {
			foreach (ChangeDistanceFromPointPlatformScript changeDistanceScript in changeDistanceScripts) {
				changeDistanceScript.startFromInitStepIndex = StartFromInitStepIndex;
			}
		}
		
		if (SetChangeDistanceDelay) {
			foreach (ChangeDistanceFromPointPlatformScript changeDistanceScript in changeDistanceScripts) {
				changeDistanceScript.delay = ChangeDistanceDelay;
			}
		}

		if (SetRotationAngleSpeed) {
			MoveRotatePlatformScript[] moveRotateScripts = GetComponentsInChildren<MoveRotatePlatformScript> ();
			foreach (MoveRotatePlatformScript moveRotateScript in moveRotateScripts) {
				moveRotateScript.rotationSpeed = RotationAngleSpeed;
			}
		}

	}

	private ChangeDistanceFromPointPlatformScript[] changeDistanceScripts;

	/// <summary>
	/// Stops every moving child by zeroing its speed; the scripts are looked up on the first call
	/// and cached in the field, which is separate from the local array in SetValues.
	/// </summary>
	public void FinishLevelMethod () {
		if (changeDistanceScripts == null) {
			changeDistanceScripts = GetComponentsInChildren<ChangeDistanceFromPointPlatformScript> ();
		}
		foreach (ChangeDistanceFromPointPlatformScript changeDistanceScript in changeDistanceScripts) {
			changeDistanceScript.speed = 0;
		}
	}
	
}
