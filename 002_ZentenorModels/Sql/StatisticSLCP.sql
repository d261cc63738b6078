-- Stand-in on SQLite for the SQL Server procedure StatisticSLCP @date, @exCode:
-- on the trading day @date, the stocks (three-letter codes) of exchange @exCode counted by their close against the reference
-- price (at the floor, down, unchanged, up, at the ceiling of the band: 7% HOSE, 10% HNX, 15% UPCOM, on the price step:
-- 100 VND on HNX and UPCOM, 10, 50 or 100 VND on HOSE as the price is under 10,000, under 50,000 or more)
-- and their traded values summed by down, unchanged and up.
WITH day AS (
    SELECT d.close_price, d.basic_price, IFNULL(d.total_value, 0) AS total_value,
           CASE UPPER(s.vs_exchange_code) WHEN 'HNX' THEN 0.1 WHEN 'UPCOM' THEN 0.15 ELSE 0.07 END AS band,
           CASE WHEN UPPER(s.vs_exchange_code) IN ('HNX', 'UPCOM') THEN 100 WHEN d.basic_price < 10 THEN 10 WHEN d.basic_price < 50 THEN 50 ELSE 100 END AS tick
    FROM stock_data d
    JOIN stock_code s ON s.code = d.code
    WHERE d.date = datetime(@date, 'start of day') AND length(d.code) = 3 AND UPPER(s.vs_exchange_code) = UPPER(@exCode)
), band AS (
    SELECT *, CAST(ROUND(basic_price * 1000 * (1 + band) / tick, 6) AS INTEGER) * tick / 1000.0 AS ceiling,
           CAST(ceil(ROUND(basic_price * 1000 * (1 - band) / tick, 6)) AS INTEGER) * tick / 1000.0 AS floor
    FROM day
)
SELECT IFNULL(SUM(close_price <= floor), 0) AS giamSan,
       IFNULL(SUM(close_price < basic_price AND close_price > floor), 0) AS slGiam,
       IFNULL(SUM(close_price = basic_price), 0) AS khongDoi,
       IFNULL(SUM(close_price > basic_price AND close_price < ceiling), 0) AS slTang,
       IFNULL(SUM(close_price >= ceiling), 0) AS tangTran,
       IFNULL(SUM(CASE WHEN close_price < basic_price THEN total_value END), 0) AS moneyGiam,
       IFNULL(SUM(CASE WHEN close_price = basic_price THEN total_value END), 0) AS moneyKhongDoi,
       IFNULL(SUM(CASE WHEN close_price > basic_price THEN total_value END), 0) AS moneyTang
FROM band;
