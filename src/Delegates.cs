/*
 * Delegate types for stage-change callbacks that take a HatSpawner game state, and for callbacks
 * with no arguments.
 */
using UnityEngine;

public delegate void ChangeStageDelagate(HatSpawner.GameState i);
public delegate void InitDelagate();
public delegate void OnEndCallback();
