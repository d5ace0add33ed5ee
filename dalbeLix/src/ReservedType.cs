/*
 * Declares a sealed class with no fields, methods or constructors of its own.
 */
using System.CodeDom.Compiler;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Security.Cryptography;

public sealed class ReservedType
{
}
