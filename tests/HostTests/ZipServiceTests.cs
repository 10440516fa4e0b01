/*
 * Exercises AccessableDomainService end to end through AccessableDomainContext. A lazily started
 * host serves a fresh SQLite database built from the schema script. It is seeded with six Zips
 * across four cities. The tests share that host and its data, so each test that writes works on a
 * different city. The fault test starts a host of its own.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.DomainServices.Client;
using System.ServiceModel.DomainServices.Hosting;
using Entities;
using EntRIAServices.Web;
using Xunit;

/// <summary>The jobs of AccessableDomainService and AccessableDomainContext, through the host started on the web app.</summary>
public class ZipServiceTests
{
    /// <summary>
    /// Climbs five directories from the test output folder to the root that holds the schema script
    /// and the web project.
    /// </summary>
    private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
    /// <summary>
    /// Lazy starts the shared host only once, on first use by any test.
    /// </summary>
    private static readonly Lazy<Uri> Service = new Lazy<Uri>(StartHost);

    /// <summary>Starts the host on a database of its own, made from the schema script.</summary>
    private static Uri StartHost()
    {
        // A new temp directory on each call gives every host its own database file.
        var dataDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        // Builds the database by running the schema script with the sqlite3 tool, and waits so
        // that the file is complete before the host opens it.
        Process.Start("sqlite3", "\"" + Path.Combine(dataDirectory, "DBData.db") + "\" \".read '" + Path.Combine(Root, "Entities/DBData.sql") + "'\"").WaitForExit();
        // Binding to port 0 lets the OS choose a free port; the listener is stopped so the host
        // can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        DomainServiceHost.Start(Path.Combine(Root, "EntRIAServices.Web"), port, dataDirectory);
        var service = new Uri("http://127.0.0.1:" + port + "/EntRIAServices-Web-AccessableDomainService.svc");
        var context = new AccessableDomainContext(service);
        // Each entry is "code city", so splitting on the space gives, for example, ZipCode 75038
        // and City Irving.
        foreach (var zip in new[] { "75038 Irving", "75039 Irving", "75201 Dallas", "75023 Plano", "75024 Plano", "75040 Garland" })
            context.Zips.Add(new Zip { ZipCode = zip.Split(' ')[0], City = zip.Split(' ')[1], TaxRate = 0.0825m });
        context.SubmitChanges();
        return service;
    }

    private static Zip[] LoadCity(Uri service, string city)
    {
        var context = new AccessableDomainContext(service);
        return context.Load(context.GetByCityNameQuery(city)).OrderBy(z => z.ZipCode).ToArray();
    }

    [Fact]
    public void QueriesLoadTheirCitysZipsOnceForEachZipCode()
    {
        var context = new AccessableDomainContext(Service.Value);
        var irving = context.Load(context.GetDefaultQuery());
        Assert.Equal(new[] { "75038", "75039" }, irving.Select(z => z.ZipCode).OrderBy(c => c));
        Assert.Equal(new[] { "75201" }, context.Load(context.GetByCityNameQuery("Dallas")).Select(z => z.ZipCode));
        Assert.Empty(context.Load(context.GetByCityNameQuery("Nowhere")));

        // Loading the default query again into the same context gives back the same instances, and
        // the context holds three Zips in all: Irving's two and Dallas's one, none duplicated.
        Assert.Equal(irving, context.Load(context.GetDefaultQuery()));
        Assert.Equal(3, context.Zips.Count());
    }

    [Fact]
    public void SubmitChangesSavesAnEditAnInsertAndARemoval()
    {
        var context = new AccessableDomainContext(Service.Value);
        var plano = context.Load(context.GetByCityNameQuery("Plano")).OrderBy(z => z.ZipCode).ToArray();
        // Keeps the row stamp from before the edit so a later check can show that saving changed
        // it.
        var tstamp = plano[0].tstamp;
        plano[0].TaxRate = 0.07m;
        context.Zips.Remove(plano[1]);
        var added = new Zip { ZipCode = "75025", City = "Plano", County = "Collin", State = "TX", TaxRate = 0.0825m };
        context.Zips.Add(added);
        context.SubmitChanges();
        Assert.NotNull(added.tstamp);

        // A new context reloads from the server, so the checks see stored values: Plano had 75023
        // and 75024, loses 75024 and gains 75025.
        var saved = LoadCity(Service.Value, "Plano");
        Assert.Equal(new[] { "75023", "75025" }, saved.Select(z => z.ZipCode));
        Assert.Equal(0.07m, saved[0].TaxRate);
        Assert.NotEqual(tstamp, saved[0].tstamp);
        Assert.Equal("Collin", saved[1].County);
    }

    [Fact]
    public void AnUpdateOfAZipThatIsNotStoredAddsIt()
    {
        var first = new AccessableDomainContext(Service.Value);
        var zip = first.Load(first.GetByCityNameQuery("Garland")).Single();
        var second = new AccessableDomainContext(Service.Value);
        // A second context deletes the Garland zip while the first still tracks its own copy.
        second.Zips.Remove(second.Load(second.GetByCityNameQuery("Garland")).Single());
        second.SubmitChanges();
        Assert.Empty(LoadCity(Service.Value, "Garland"));

        zip.TaxRate = 0.06m;
        // The first context still holds its edited Zip, so submitting sends an update, which adds
        // the row again because none is stored.
        first.SubmitChanges();
        Assert.Equal(0.06m, LoadCity(Service.Value, "Garland").Single().TaxRate);
    }

    [Fact]
    public void ALoadedZipRefusesANewZipCodeAndANewZipTakesItsFirst()
    {
        var loaded = LoadCity(Service.Value, "Dallas").Single();
        // A Zip that came from the server rejects a change to its key.
        Assert.Throws<InvalidOperationException>(() => loaded.ZipCode = "75202");
        Assert.Equal("75201", loaded.ZipCode);
        Assert.Equal("75202", new Zip { ZipCode = "75202" }.ZipCode);
    }

    [Fact]
    public void AFailedInsertComesBackAsAFaultAndTheHostGoesOnServing()
    {
        // A host of its own keeps the failed insert away from the shared data.
        var service = StartHost();
        var context = new AccessableDomainContext(service);
        // 75201 is already seeded, so this insert breaks the unique key on ZipCode.
        context.Zips.Add(new Zip { ZipCode = "75201", City = "Dallas", TaxRate = 0.0825m });
        var fault = Assert.Throws<DomainOperationException>(() => context.SubmitChanges());
        Assert.Contains("UNIQUE constraint failed: Zips.ZipCode", fault.Message);
        Assert.Single(LoadCity(service, "Dallas"));

        // A fresh context shows that the host still accepts writes after the fault.
        var next = new AccessableDomainContext(service);
        next.Zips.Add(new Zip { ZipCode = "75202", City = "Dallas", TaxRate = 0.0825m });
        next.SubmitChanges();
        Assert.Equal(2, LoadCity(service, "Dallas").Length);
    }
}
