-- Stand-in on SQLite for the SQL Server procedure sp_GetDataStockOnDay @Code, @Date:
-- the figures of stock @Code on its last trading day up to @Date.
SELECT d.basic_price AS BasePrice, d.open_price AS OpenPrice, d.close_price AS ClosePrice, d.close_price AS Current,
       d.lowest AS MinPrice, d.highest AS MaxPrice, d.total_volume AS Volume, d.total_value AS Value,
       d.change AS Change, d.per_change * 100 AS ChangePercent, d.market_cap AS MarketCap, d.listing_volume AS ListingVolume,
       d.current_foreign_room AS ForeignRoom, d.buy_foreign_quantity AS ForeignBuy, d.sell_foreign_quantity AS ForeignSell,
       d.buy_foreign_value AS ForeignBuyValue, d.sell_foreign_value AS ForeignSellValue, d.date AS LastUpdate
FROM stock_data d
WHERE d.code = @Code AND d.date <= datetime(@Date, 'start of day')
ORDER BY d.date DESC
LIMIT 1;
