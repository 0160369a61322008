// Stand-in support for the Android Java side: marks a C# class as the stand-in of the Java class it names.
using System;

namespace AndroidStandIns
{
    [AttributeUsage(AttributeTargets.Class)]
    public class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
