// Stand-in for the host's workflow runtime (System.Activities, part of the .NET Framework only):
// the members that the plugin's activities and examples/Host call, running an activity once.
using System.Collections.Generic;
using System.Reflection;

namespace System.Activities
{
    public abstract class Activity
    {
        public string DisplayName { get; set; }

        internal abstract object Run(CodeActivityContext context);
    }

    public abstract class Activity<TResult> : Activity
    {
    }

    public abstract class CodeActivity : Activity
    {
        protected abstract void Execute(CodeActivityContext context);

        internal override object Run(CodeActivityContext context)
        {
            Execute(context);
            return null;
        }
    }

    public abstract class CodeActivity<TResult> : Activity<TResult>
    {
        protected abstract TResult Execute(CodeActivityContext context);

        internal override object Run(CodeActivityContext context)
        {
            return Execute(context);
        }
    }

    public sealed class CodeActivityContext
    {
        internal CodeActivityContext()
        {
        }
    }

    public sealed class InArgument<T>
    {
        private readonly T _value;

        public InArgument(T value)
        {
            _value = value;
        }

        public static implicit operator InArgument<T>(T value)
        {
            return new InArgument<T>(value);
        }

        public T Get(CodeActivityContext context)
        {
            return _value;
        }
    }

    /// <summary>
    /// This stub enforces nothing, so an activity missing a required argument still runs.
    /// System.Activities rejects such an activity before running it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredArgumentAttribute : Attribute
    {
    }

    public static class WorkflowInvoker
    {
        /// <summary>
        /// Sets each InArgument property that inputs names, runs the activity once and returns its
        /// outputs: a CodeActivity&lt;TResult&gt;'s result under "Result".
        /// </summary>
        public static IDictionary<string, object> Invoke(Activity activity, IDictionary<string, object> inputs)
        {
            foreach (KeyValuePair<string, object> input in inputs)
            {
                PropertyInfo property = activity.GetType().GetProperty(input.Key)
                    ?? throw new ArgumentException($"{activity.GetType().Name} has no argument {input.Key}");
                property.SetValue(activity, Activator.CreateInstance(property.PropertyType, input.Value));
            }
            object result = activity.Run(new CodeActivityContext());
            var outputs = new Dictionary<string, object>();
            if (!(activity is CodeActivity))
            {
                outputs["Result"] = result;
            }
            return outputs;
        }
    }
}
