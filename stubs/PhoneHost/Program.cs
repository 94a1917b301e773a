// Stand-in for the phone: a text-mode host. It starts the program, then reads commands line by
// line from standard input and prints the screen after start and after every command.
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone;
using Microsoft.Phone.Controls;

internal static class Program
{
    private const string Usage = "commands: tap PATH | type PATH TEXT... | key PATH enter | press TEXT... | menu PATH TEXT... | flick PATH left|right|up|down | drag PATH DX | swipe PATH NAME | back | deactivate | activate | tombstone | screen | quit";

    private static int Main()
    {
        Device.Output = Console.WriteLine;
        Device.Input = () =>
        {
            string answer = Console.ReadLine();
            Console.WriteLine("< " + answer);
            return answer;
        };
        Device.Start();
        Console.WriteLine(Device.Screen());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            string rest = string.Join(" ", words.Skip(2));
            try
            {
                switch (words[0])
                {
                    case "tap": Device.Tap(Device.Find(words[1])); break;
                    case "type": Device.Type(Device.Find(words[1]), rest); break;
                    case "key": Device.Key(Device.Find(words[1]), (Key)Enum.Parse(typeof(Key), words[2], true)); break;
                    case "press": Device.Press(string.Join(" ", words.Skip(1))); break;
                    case "menu": Device.Menu(Device.Find(words[1]), rest); break;
                    case "flick":
                        bool horizontal = words[2] == "left" || words[2] == "right";
                        double velocity = words[2] == "left" || words[2] == "up" ? -1000 : 1000;
                        Device.Flick(Device.Find(words[1]), horizontal ? Orientation.Horizontal : Orientation.Vertical, velocity);
                        break;
                    case "drag": Device.Drag(Device.Find(words[1]), double.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "swipe": Device.Swipe((Pivot)Device.Find(words[1]), rest); break;
                    case "back":
                        if (!Device.Back())
                            return 0;
                        break;
                    case "deactivate": Device.Deactivate(); break;
                    case "activate": Device.Activate(); break;
                    case "tombstone": Device.Tombstone(); break;
                    case "screen": break;
                    case "quit": return 0;
                    default: Console.WriteLine("[error] unknown command; " + Usage); continue;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[error] " + (ex.InnerException ?? ex).Message);
            }
            Console.WriteLine(Device.Screen());
        }
        return 0;
    }
}
