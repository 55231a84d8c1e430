using System;
using Crestron.SimplSharp;

using Zenvatix.SimplSharp.SimplHelper;

// Does the part of the SIMPL program that loads SimplHelper: hands it the licence key
// (the first argument) and prints the slot number it reports.
class Program
{
    static void Main(string[] args)
    {
        SimplIdentifier identifier = new SimplIdentifier();
        identifier.Initialise(new SimplSharpString(args[0]));
        Console.WriteLine(identifier.SlotNumber);
    }
}
