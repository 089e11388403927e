/*
 * Pairs a type and a method as the target handed to receiving plugins; either part may be null,
 * and the Has properties report which parts are present.
 */
using System;
using System.Reflection;
using Ralvevex.Netcore.Plugins.Interfaces;

namespace Ralvevex.Netcore.Plugins.Models
{
    public class ExecutionTarget
    {
        public Type TargetType { get; private set; }
        public MethodInfo TargetMethod { get; private set; }
        public bool HasType => TargetType != null;
        public bool HasMethodInfo => TargetMethod != null;
        public bool HasTypeAndMethodInfo => HasType && HasMethodInfo;

        public ExecutionTarget(Type targetType, MethodInfo targetMethod)
        {
            TargetType = targetType;
            TargetMethod = targetMethod;
        }
    }
}
