// Stand-in for Unity's Animator and joints: Animator, Joint, CharacterJoint, ConfigurableJoint and SoftJointLimit.
using System.Collections.Generic;
using System.Collections.Immutable;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        ImmutableList<string> triggers = ImmutableList<string>.Empty;

        public IReadOnlyList<string> Triggers => triggers;

        public void SetTrigger(string name)
        {
            triggers = triggers.Add(name);
        }

        /// <summary>
        /// The value is dropped, unlike Unity's Animator, which stores it as a float parameter.
        /// </summary>
        public void SetFloat(string name, float value)
        {
        }
    }

    public struct SoftJointLimit
    {
        public float limit { get; set; }
        public float bounciness { get; set; }
    }

    public class Joint : Component
    {
    }

    public class CharacterJoint : Joint
    {
        public SoftJointLimit lowTwistLimit { get; set; }
        public SoftJointLimit highTwistLimit { get; set; }
        public SoftJointLimit swing1Limit { get; set; }
        public SoftJointLimit swing2Limit { get; set; }
    }

    public class ConfigurableJoint : Joint
    {
        public SoftJointLimit linearLimit { get; set; }
    }
}
