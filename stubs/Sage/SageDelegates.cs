// Stand-in for the Sage animation state-machine plug-in: the delegate types its controller calls
// back through (state entered, updated each frame, exited, and root-motion movement).
using UnityEngine;

public delegate void SageStateEnteredDelegate();

public delegate void SageStateUpdatedDelegate(float deltaTime);

public delegate void SageStateExitedDelegate();

public delegate bool SageApplyMovementDelegate(Vector3 movementAmount, Vector3 rotationAmount, GameObject movementTarget);
