// Stand-in for ParadoxNotion.Design and NodeCanvas.Framework attributes (NodeCanvas): they only describe
// how the graph editor lists and draws tasks and their fields.
using System;

namespace ParadoxNotion.Design
{
    public class CategoryAttribute : Attribute
    {
        public readonly string category;

        public CategoryAttribute(string category)
        {
            this.category = category;
        }
    }

    public class RequiredFieldAttribute : Attribute
    {
    }

    public class SliderFieldAttribute : Attribute
    {
        public readonly float left;
        public readonly float right;

        public SliderFieldAttribute(float left, float right)
        {
            this.left = left;
            this.right = right;
        }
    }
}

namespace NodeCanvas.Framework
{
    /// <summary>The parameter may only be bound to a blackboard variable, not hold a value of its own.</summary>
    public class BlackboardOnlyAttribute : Attribute
    {
    }
}
