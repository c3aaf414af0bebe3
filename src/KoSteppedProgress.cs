/*
 * Combines a step index with progress inside the current step into a single value from 0 to 1.
 */
using System;

namespace Bellanor.Core
{
    public struct KoSteppedProgress
    {
        public int currentStepIndex;
        public int totalSteps;
        public float currentStepProgress;

        public float overallProgress
        {
            get
            {
                float normalIndex = 0.0f;
                float normalStepProgress = 0.0f;

                if ( totalSteps > 0 )
                {
                    // Example: totalSteps 4, currentStepIndex 1 and currentStepProgress 0.5 give
                    // 0.25 + 0.125 = 0.375. With totalSteps 0 or less the result is 0.
                    normalIndex = Clamp01( ( (float)currentStepIndex /* have to cast to float, otherwise its always 0*/) / totalSteps );
                    normalStepProgress = Clamp01( ( currentStepProgress ) / totalSteps );
                }

                return Clamp01( normalIndex + normalStepProgress );
            }
        }

        private float Clamp01( float valueToClamp )
        {
            return System.Math.Max( 0f, System.Math.Min( 1f, valueToClamp ) );
        }
    }
}
