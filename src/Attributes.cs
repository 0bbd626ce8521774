/*
 * Declares an empty, sealed attribute class named EmbeddedAttribute in the Microsoft.CodeAnalysis
 * namespace.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    sealed class EmbeddedAttribute : Attribute { }
}
