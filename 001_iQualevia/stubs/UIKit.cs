// Stand-in for the iOS host (MonoTouch.Foundation and MonoTouch.UIKit), which this machine lacks:
// UIApplication.Main creates the application delegate registered under the given name and tells
// it that launching has finished. Nothing else of UIKit is there.
using System;
using System.Linq;
using System.Reflection;
using MonoTouch.Foundation;

namespace MonoTouch.Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace MonoTouch.UIKit
{
    public class UIApplicationDelegate
    {
        public virtual void FinishedLaunching(UIApplication app)
        {
        }
    }

    public class UIApplication
    {
        public static void Main(string[] args, string principalClassName, string delegateClassName)
        {
            Type delegateType = Assembly.GetCallingAssembly().GetTypes().Single(t =>
                typeof(UIApplicationDelegate).IsAssignableFrom(t) &&
                t.GetCustomAttribute<RegisterAttribute>()?.Name == delegateClassName);
            var applicationDelegate = (UIApplicationDelegate)Activator.CreateInstance(delegateType, true);
            applicationDelegate.FinishedLaunching(new UIApplication());
        }
    }
}
