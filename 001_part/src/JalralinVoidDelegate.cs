public delegate void JalralinVoidDelegate();
