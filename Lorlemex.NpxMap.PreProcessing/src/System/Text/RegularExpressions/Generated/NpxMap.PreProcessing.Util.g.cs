namespace System.Text.RegularExpressions.Generated;

using System;
using System.CodeDom.Compiler;

/// <summary>Utility methods used by the implementation of the source-generated <see cref="Regex"/>-derived type.</summary>
[System.CodeDom.Compiler.GeneratedCode("System.Text.RegularExpressions.Generator", "8.0.12.26602")]
internal static class RegexTimeouts
{
    internal static readonly TimeSpan s_defaultTimeout = AppContext.GetData("REGEX_DEFAULT_MATCH_TIMEOUT") is TimeSpan timeout ? timeout : Regex.InfiniteMatchTimeout;
    internal static readonly bool s_hasTimeout = s_defaultTimeout != Regex.InfiniteMatchTimeout;
}
