/*
 * Declares the attribute types the C# compiler looks up for required members, so that feature
 * compiles here.
 */
namespace System.Runtime.CompilerServices {
    public class RequiredMemberAttribute : Attribute {
        public RequiredMemberAttribute() {
        }
    }
}
namespace System.Runtime.CompilerServices {
    public class CompilerFeatureRequiredAttribute : Attribute {
        public CompilerFeatureRequiredAttribute(string name) {
        }
    }
}
