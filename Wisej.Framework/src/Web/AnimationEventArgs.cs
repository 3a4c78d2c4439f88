using System;
using Wisej.Core;

namespace Wisej.Web
{
    [ApiCategory("Extenders/Animation")]
    public class AnimationEventArgs : EventArgs
    {
        internal AnimationEventArgs(WisejEventArgs args)
        {
            // Reads the animation payload dynamically; when it is absent, AnimationName and Target
            // stay null.
            dynamic animation = args.Parameters.Animation;
            if (animation != null)
            {
                // Assigning a dynamic value to a Control property converts it at runtime, so a
                // value that isn't convertible throws here.
                Target = animation.target;
                AnimationName = animation.name;
            }
        }

        public string AnimationName { get; private set; }

        public Control Target { get; private set; }
    }
}
