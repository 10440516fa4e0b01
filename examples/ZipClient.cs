// Example client of the back end, through AccessableDomainContext:
// ZipClient.exe SERVICE_ADDRESS list [CITY] | add ZIP CITY COUNTY STATE TAXRATE | rate CITY ZIP TAXRATE | delete CITY ZIP
using System;
using System.Linq;
using Entities;
using EntRIAServices.Web;

public static class ZipClient
{
    public static void Main(string[] args)
    {
        var context = new AccessableDomainContext(new Uri(args[0]));
        switch (args[1])
        {
            case "list":
                foreach (var zip in context.Load(args.Length > 2 ? context.GetByCityNameQuery(args[2]) : context.GetDefaultQuery()))
                    Console.WriteLine("{0} {1}, {2}, {3}: {4}", zip.ZipCode, zip.City, zip.County, zip.State, zip.TaxRate);
                // "list" returns here, so it never reaches SubmitChanges below and sends nothing.
                return;
            case "add":
                context.Zips.Add(new Zip { ZipCode = args[2], City = args[3], County = args[4], State = args[5], TaxRate = decimal.Parse(args[6]) });
                break;
            case "rate":
                // Find first loads the city's zips into the context, so the Zip whose rate is set
                // here is a tracked entity and SubmitChanges sends the edit.
                Find(context, args[2], args[3]).TaxRate = decimal.Parse(args[4]);
                break;
            case "delete":
                context.Zips.Remove(Find(context, args[2], args[3]));
                break;
        }
        // Sends whatever add, rate or delete recorded in context.Zips; any other command also
        // reaches here, with nothing recorded.
        context.SubmitChanges();
        Console.WriteLine("Saved.");
    }

    private static Zip Find(AccessableDomainContext context, string city, string zipCode)
    {
        // Single throws InvalidOperationException when none, or more than one, of the city's zips
        // has that code, so rate and delete stop before recording any change.
        return context.Load(context.GetByCityNameQuery(city)).Single(z => z.ZipCode == zipCode);
    }
}
