namespace System.Text.RegularExpressions.Generated;

using System;
using System.CodeDom.Compiler;

/// <summary>Custom <see cref="Regex"/>-derived type for the PreProcessing methods.</summary>
[System.CodeDom.Compiler.GeneratedCode("System.Text.RegularExpressions.Generator", "8.0.12.26602")]
internal sealed class IndexCodeRegex : Regex
{
    /// <summary>Cached, thread-safe singleton instance.</summary>
    internal static readonly IndexCodeRegex Instance = new IndexCodeRegex();

    /// <summary>Initializes the instance.</summary>
    private IndexCodeRegex()
    {
        pattern = """
            ^i[0-9]{4}$
            """;
        roptions = RegexOptions.None;
        Regex.ValidateMatchTimeout(RegexTimeouts.s_defaultTimeout);
        internalMatchTimeout = RegexTimeouts.s_defaultTimeout;
        factory = new RunnerFactory();
        capsize = 1;
    }

    /// <summary>Provides a factory for creating <see cref="RegexRunner"/> instances to be used by methods on <see cref="Regex"/>.</summary>
    private sealed class RunnerFactory : RegexRunnerFactory
    {
        /// <summary>Creates an instance of a <see cref="RegexRunner"/> used by methods on <see cref="Regex"/>.</summary>
        protected override RegexRunner CreateInstance() => new Runner();

        /// <summary>Provides the runner that contains the custom logic implementing the specified regular expression.</summary>
        private sealed class Runner : RegexRunner
        {
            /// <summary>Scan the <paramref name="inputSpan"/> starting from base.runtextstart for the next match.</summary>
            /// <param name="inputSpan">The text being scanned by the regular expression.</param>
            protected override void Scan(ReadOnlySpan<char> inputSpan)
            {
                if (TryFindNextPossibleStartingPosition(inputSpan) && !TryMatchAtCurrentPosition(inputSpan))
                {
                    runtextpos = inputSpan.Length;
                }
            }

            /// <summary>Search <paramref name="inputSpan"/> starting from base.runtextpos for the next location a match could possibly start.</summary>
            /// <param name="inputSpan">The text being scanned by the regular expression.</param>
            /// <returns>true if a possible match was found; false if no more matches are possible.</returns>
            private bool TryFindNextPossibleStartingPosition(ReadOnlySpan<char> inputSpan)
            {
                int pos = runtextpos;

                // Find the next location for G0 to try a match.
                if (pos <= inputSpan.Length - 5 &&
                    pos == 0)
                {
                    return true;
                }

                runtextpos = inputSpan.Length;
                return false;
            }

            /// <summary>Determine whether <paramref name="inputSpan"/> at base.runtextpos matches the regular expression.</summary>
            /// <param name="inputSpan">The text being scanned by the regular expression.</param>
            /// <returns>Whether we were able to match the regular expression at the specified position.</returns>
            private bool TryMatchAtCurrentPosition(ReadOnlySpan<char> inputSpan)
            {
                int pos = runtextpos;
                int start = pos;

                if (pos != 0)
                {
                    return false;
                }

                ReadOnlySpan<char> slice = inputSpan.Slice(pos);

                // @^i[0-9]{4}$
                if ((uint)slice.Length < 5 ||
                    slice[0] != 'i' ||
                    !char.IsAsciiDigit(slice[1]) ||
                    !char.IsAsciiDigit(slice[2]) ||
                    !char.IsAsciiDigit(slice[3]) ||
                    !char.IsAsciiDigit(slice[4]))
                {
                    return false;
                }
                if (5 < slice.Length &&
                    (6 < slice.Length ||
                     slice[5] != '\n'))
                {
                    return false;
                }
                pos += 5;
                runtextpos = pos;
                Capture(0, start, pos);

                return true;
            }
        }
    }
}
