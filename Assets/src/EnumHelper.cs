/*
 * Parses a string into a member of enum T by name, case-sensitively; an unknown name throws.
 */
using System;

public static class EnumHelper {
    public static T FromString<T>(string value) {
        return (T) Enum.Parse(typeof(T), value);
    }
}
