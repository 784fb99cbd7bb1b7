public delegate void JalralinTouchHandler(Gesture gesture);
