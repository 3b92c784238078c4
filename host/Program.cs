using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("CartoonDungeon host");
        return 0;
    }
}
