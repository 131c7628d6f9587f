// Stand-in for Advanced Inspector's attributes (AdvancedInspector): marks for the editor's inspector, with no effect in play.
using System;

namespace AdvancedInspector {
  public class AdvancedInspectorAttribute : Attribute {
    public AdvancedInspectorAttribute(bool inspectDefaultItems = false) { }
  }

  public class InspectAttribute : Attribute {
    public InspectAttribute(string conditionMember) { }
  }

  public class GroupAttribute : Attribute {
    public GroupAttribute(string name) { }
  }

  public class RangeValueAttribute : Attribute {
    public RangeValueAttribute(float min, float max) { }
  }

  public enum TextFieldType { Tag }

  public class TextFieldAttribute : Attribute {
    public TextFieldAttribute(TextFieldType type) { }
  }
}
