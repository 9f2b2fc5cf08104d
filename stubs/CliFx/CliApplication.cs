// Stand-in for the CliFx library, written for this project (CliFx is not served here).
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;

namespace CliFx;

/// <summary>
/// Routes the command line to a command, binds its options and parameters, runs it and returns
/// the exit code.
/// </summary>
public class CliApplication
{
    private readonly IReadOnlyList<Type> _commandTypes;
    private readonly List<CommandSchema> _commands;
    private readonly string _title;
    private readonly string? _description;
    private readonly string _executableName;
    private readonly Func<IReadOnlyList<Type>, IServiceProvider>? _typeActivator;

    internal CliApplication(IReadOnlyList<Type> commandTypes, string title, string? description, string executableName,
        Func<IReadOnlyList<Type>, IServiceProvider>? typeActivator)
    {
        _commandTypes = commandTypes;
        _commands = commandTypes.Select(CommandSchema.Read).ToList();
        _title = title;
        _description = description;
        _executableName = executableName;
        _typeActivator = typeActivator;
    }

    /// <summary>
    /// Runs with the process's command line arguments.
    /// </summary>
    public async ValueTask<int> RunAsync()
    {
        string[] args = Environment.GetCommandLineArgs().Skip(1).ToArray();
        IConsole console = new SystemConsole();
        CommandSchema? command = null;
        IServiceProvider? provider = null;
        try
        {
            command = _commands.Where(c => c.Words.Length <= args.Length &&
                                           c.Words.Select((w, i) => string.Equals(w, args[i], StringComparison.OrdinalIgnoreCase)).All(x => x))
                .MaxBy(c => c.Words.Length);
            string[] rest = args.Skip(command?.Words.Length ?? 0).ToArray();

            if (rest.Contains("--help") || rest.Contains("-h") || (command == null && rest.Length == 0))
            {
                WriteHelp(console.Output, command);
                return 0;
            }

            if (command == null)
                throw new UsageException($"Unknown command or argument(s): {string.Join(" ", rest)}");

            Dictionary<PropertyInfo, object?> values = command.Bind(rest);

            provider = _typeActivator?.Invoke(_commandTypes);
            ICommand instance = (ICommand)(provider != null
                ? provider.GetService(command.Type) ??
                  throw new InvalidOperationException($"The type activator gave no instance of {command.Type}.")
                : Activator.CreateInstance(command.Type)!);
            foreach ((PropertyInfo property, object? value) in values)
                property.SetValue(instance, value);

            await instance.ExecuteAsync(console);
            return 0;
        }
        catch (UsageException e)
        {
            console.Error.WriteLine(e.Message);
            return 1;
        }
        catch (CommandException e)
        {
            if (!string.IsNullOrEmpty(e.Message))
                console.Error.WriteLine(e.Message);
            if (e.ShowHelp)
                WriteHelp(console.Output, command);
            return e.ExitCode;
        }
        catch (Exception e)
        {
            console.Error.WriteLine(e);
            return 1;
        }
        finally
        {
            // The provider is disposed last so that its loggers flush what the command wrote.
            if (provider is IAsyncDisposable asyncDisposable)
                await asyncDisposable.DisposeAsync();
            else if (provider is IDisposable disposable)
                disposable.Dispose();
        }
    }

    /// <summary>
    /// Writes the help of a command, or the root help when command is null: usage, parameters,
    /// options and the commands one level below.
    /// </summary>
    private void WriteHelp(TextWriter output, CommandSchema? command)
    {
        if (command == null)
        {
            output.WriteLine(_title);
            if (!string.IsNullOrEmpty(_description))
                output.WriteLine(_description);
            output.WriteLine();
            output.WriteLine("USAGE");
            output.WriteLine($"  {_executableName} [command] [...]");
        }
        else
        {
            if (!string.IsNullOrEmpty(command.Description))
            {
                output.WriteLine("DESCRIPTION");
                output.WriteLine($"  {command.Description}");
                output.WriteLine();
            }

            output.WriteLine("USAGE");
            output.WriteLine($"  {_executableName} {command.Name}" +
                             string.Concat(command.Parameters.Select(p => $" <{p.Label}>")) +
                             string.Concat(command.Options.Where(o => o.Attribute.IsRequired).Select(o => $" {o.Label.Split('|')[^1]} <value>")) +
                             " [options]");

            if (command.Parameters.Count > 0)
            {
                output.WriteLine();
                output.WriteLine("PARAMETERS");
                WriteTable(output, command.Parameters.Select(p => (p.Attribute.IsRequired, p.Label, Describe(p.Attribute.Description, p.Property.PropertyType))));
            }
        }

        output.WriteLine();
        output.WriteLine("OPTIONS");
        WriteTable(output, (command?.Options ?? [])
            .Select(o => (o.Attribute.IsRequired, o.Label, Describe(o.Attribute.Description, o.Property.PropertyType)))
            .Append((false, "-h|--help", "Shows help text.")));

        List<CommandSchema> children = _commands.Where(c => Parent(c) == command).ToList();
        if (children.Count > 0)
        {
            output.WriteLine();
            output.WriteLine("COMMANDS");
            WriteTable(output, children.Select(c => (false, c.Name, c.Description ?? "")));
            output.WriteLine();
            output.WriteLine($"You can run `{_executableName} {(command == null ? "" : command.Name + " ")}[command] --help` to show help on a specific command.");
        }
    }

    private static void WriteTable(TextWriter output, IEnumerable<(bool Required, string Label, string Text)> rows)
    {
        var list = rows.ToList();
        int width = list.Max(r => r.Label.Length) + 2;
        foreach ((bool required, string label, string text) in list)
            output.WriteLine($"{(required ? "* " : "  ")}{label.PadRight(width)}{text}");
    }

    private static string Describe(string? description, Type type)
    {
        Type t = CommandSchema.ElementType(type) ?? type;
        t = Nullable.GetUnderlyingType(t) ?? t;
        return t.IsEnum ? $"{description} Choices: {string.Join(", ", Enum.GetNames(t))}.".TrimStart() : description ?? "";
    }

    /// <summary>
    /// The registered command with the longest name that is a word prefix of this command's name.
    /// </summary>
    private CommandSchema? Parent(CommandSchema command) =>
        _commands.Where(c => c.Words.Length < command.Words.Length &&
                             c.Words.SequenceEqual(command.Words.Take(c.Words.Length), StringComparer.OrdinalIgnoreCase))
            .MaxBy(c => c.Words.Length);

    /// <summary>
    /// A command line that does not fit the command: reported on stderr with exit code 1.
    /// </summary>
    private sealed class UsageException(string message) : Exception(message);

    private sealed record Option(PropertyInfo Property, CommandOptionAttribute Attribute)
    {
        public string Label => string.Join("|", new[]
            { Attribute.ShortName != default ? $"-{Attribute.ShortName}" : null, Attribute.Name != null ? $"--{Attribute.Name}" : null }.OfType<string>());

        public bool Matches(string token) => token.StartsWith("--")
            ? string.Equals(Attribute.Name, token[2..], StringComparison.OrdinalIgnoreCase)
            : token.Length == 2 && Attribute.ShortName == token[1];
    }

    private sealed record Parameter(PropertyInfo Property, CommandParameterAttribute Attribute)
    {
        public string Label => Attribute.Name ?? Regex.Replace(Property.Name, "(?<!^)([A-Z])", "-$1").ToLowerInvariant();
    }

    private sealed record CommandSchema(Type Type, string Name, string? Description, List<Parameter> Parameters, List<Option> Options)
    {
        public string[] Words { get; } = Name.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        public static CommandSchema Read(Type type)
        {
            CommandAttribute attribute = type.GetCustomAttribute<CommandAttribute>() ??
                                         throw new InvalidOperationException($"{type} has no [Command] attribute.");
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            return new CommandSchema(type, attribute.Name, attribute.Description,
                properties.Select(p => (p, a: p.GetCustomAttribute<CommandParameterAttribute>()))
                    .Where(x => x.a != null).Select(x => new Parameter(x.p, x.a!)).OrderBy(x => x.Attribute.Order).ToList(),
                properties.Select(p => (p, a: p.GetCustomAttribute<CommandOptionAttribute>()))
                    .Where(x => x.a != null).Select(x => new Option(x.p, x.a!)).ToList());
        }

        /// <summary>
        /// Converts the arguments after the command name into property values: the leading
        /// values are the parameters, then each option takes the values up to the next option.
        /// Options not given are left out, so their properties keep their initial values.
        /// </summary>
        public Dictionary<PropertyInfo, object?> Bind(string[] args)
        {
            Dictionary<PropertyInfo, object?> values = new();
            int index = 0;
            foreach (Parameter parameter in Parameters)
            {
                if (index < args.Length && !IsOptionToken(args[index]))
                    values[parameter.Property] = Convert(parameter.Property.PropertyType, [args[index++]], $"Parameter <{parameter.Label}>");
                else if (parameter.Attribute.IsRequired)
                    throw new UsageException($"Missing required parameter <{parameter.Label}>.");
            }

            if (index < args.Length && !IsOptionToken(args[index]))
                throw new UsageException($"Unexpected argument(s): {string.Join(" ", args.Skip(index).TakeWhile(a => !IsOptionToken(a)))}");

            Dictionary<Option, List<string>> given = new();
            List<string>? current = null;
            for (; index < args.Length; index++)
            {
                if (!IsOptionToken(args[index]))
                {
                    current!.Add(args[index]);
                    continue;
                }

                string token = args[index];
                Option option = Options.FirstOrDefault(o => o.Matches(token)) ??
                                throw new UsageException($"Unrecognized option '{token}'.");
                // A repeated option adds its values to those given before.
                current = given.TryGetValue(option, out List<string>? list) ? list : given[option] = new List<string>();
            }

            List<Option> missing = Options.Where(o => o.Attribute.IsRequired && !given.ContainsKey(o)).ToList();
            if (missing.Count > 0)
                throw new UsageException($"Missing required option(s): {string.Join(", ", missing.Select(o => o.Label))}.");

            foreach ((Option option, List<string> list) in given)
                values[option.Property] = Convert(option.Property.PropertyType, list, $"Option {option.Label}");
            return values;
        }

        /// <summary>
        /// An option name: "--" or "-" followed by a letter. "-5" and "" are values.
        /// </summary>
        private static bool IsOptionToken(string arg) =>
            arg.Length >= 2 && arg[0] == '-' && (char.IsLetter(arg[1]) || (arg[1] == '-' && arg.Length > 2 && char.IsLetter(arg[2])));

        /// <summary>
        /// The item type of a list, array or enumerable property; null for any other type.
        /// </summary>
        public static Type? ElementType(Type type) =>
            type.IsArray ? type.GetElementType()
            : type.IsGenericType && type.GetGenericArguments().Length == 1 &&
              type.IsAssignableFrom(typeof(List<>).MakeGenericType(type.GetGenericArguments()[0])) ? type.GetGenericArguments()[0]
            : null;

        private static object? Convert(Type type, List<string> values, string label)
        {
            Type? elementType = ElementType(type);
            if (elementType != null)
            {
                Array items = Array.CreateInstance(elementType, values.Count);
                for (int i = 0; i < values.Count; i++)
                    items.SetValue(ConvertOne(elementType, values[i], label), i);
                return type.IsArray ? items : Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType), items);
            }

            // A bool option given alone is a flag.
            if (values.Count == 0 && (Nullable.GetUnderlyingType(type) ?? type) == typeof(bool))
                return true;
            if (values.Count != 1)
                throw new UsageException($"{label} expects a single value, but {values.Count} were given.");
            return ConvertOne(type, values[0], label);
        }

        private static object? ConvertOne(Type type, string value, string label)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (t == typeof(string) || t == typeof(object))
                    return value;
                if (t.IsEnum)
                    return Enum.Parse(t, value, ignoreCase: true);
                if (typeof(IConvertible).IsAssignableFrom(t))
                    return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                if (t.GetConstructor([typeof(string)]) is { } constructor)
                    return constructor.Invoke([value]);
                if (t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, [typeof(string)]) is { } parse)
                    return parse.Invoke(null, [value]);
            }
            catch (Exception e)
            {
                throw new UsageException($"{label}: can't convert \"{value}\" to {t.Name}: {(e as TargetInvocationException)?.InnerException?.Message ?? e.Message}");
            }

            throw new UsageException($"{label}: values of type {t.Name} are not supported.");
        }
    }
}
