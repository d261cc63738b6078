// The library's example: it makes the SQLite database of App.config, adds a few rows through DbEntities,
// then creates the services as a caller does and prints what they return as JSON.
using System;
using Newtonsoft.Json;
using Zentenor.Models.Entities;
using Zentenor.Services.Implements;

// Seeds the data in its own context, which is saved and disposed before any service is called.
using (var db = new DbEntities())
{
    // Deleting and then creating the database leaves an empty schema on every run, so the fixed
    // ids added below cannot clash with rows from an earlier run.
    db.Database.EnsureDeleted();
    db.Database.EnsureCreated();
    // Exchange rates are dated with the day GetValidDayStock returns, with its time part dropped.
    var day = CommonService.GetValidDayStock().Date;
    db.exchanges.Add(new exchanx { vs_exchange_id = 1, code = "HOSE" });
    db.stock_code.AddRange(new stock_code { code = "VNM", vs_exchange_id = 1, vs_exchange_code = "HOSE", blue_chip = 1 },
        new stock_code { code = "HPG", vs_exchange_id = 1, vs_exchange_code = "HOSE" });
    db.business_company.AddRange(new business_company { id = 1, code = "VNM", name = "Vinamilk", is_active = 1 },
        new business_company { id = 2, code = "HPG", name = "Hòa Phát", is_active = 1 });
    db.exchange_rate.AddRange(new exchange_rate { date = day, code = "USD", type = 1, sell_price = 25400, sell_change = 38 },
        new exchange_rate { date = day, code = "BTC", type = 3, sell_price = 98000, sell_change = 1200 });
    // The second profession points at the first through parent_id, giving one parent with one
    // child.
    db.professions.AddRange(new profession { id = 1, name = "Nguyên vật liệu", type = 2 },
        new profession { id = 2, parent_id = 1, name = "Nguyên vật liệu/Thép", type = 2 });
    // Nothing added above reaches the database until this single save.
    db.SaveChanges();
}

var common = new CommonService();
// GetCompany is awaited and only its DataList is printed; top-level statements allow the await.
Console.WriteLine("GetCompany(\"HOSE\"): " + JsonConvert.SerializeObject((await common.GetCompany("HOSE")).DataList));
Console.WriteLine("GetHeaderExchangeRate(): " + JsonConvert.SerializeObject(await common.GetHeaderExchangeRate()));
Console.WriteLine("GetListNganhWithChild(): " + JsonConvert.SerializeObject(common.GetListNganhWithChild()));
