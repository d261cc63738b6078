-- Schema on MySQL (or MariaDB) of the two report tables that CompanyService.LoadFinanceTargetByCode reads with its MySQL
-- query: balance_sheet (HOSE companies) and balancesheet_jsc (the others), alike. One row a report: type 0 a quarter, 2 a year;
-- view 0 the shown version; the figures in VND; first_scan when the report was first read.
CREATE TABLE IF NOT EXISTS balance_sheet (
    id INT AUTO_INCREMENT PRIMARY KEY,
    type INT,
    code VARCHAR(20) CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci,
    year INT,
    month INT,
    day INT,
    view INT NOT NULL DEFAULT 0,
    total_asset DOUBLE,
    total_isum DOUBLE,
    total_current_benefit DOUBLE,
    total_debt DOUBLE,
    interest_debt DOUBLE,
    revenue_sale DOUBLE,
    revenue_sale_net DOUBLE,
    gross_profit DOUBLE,
    business_plan DOUBLE,
    profit_margin_pretax DOUBLE,
    profit_margin_aftertax DOUBLE,
    lgcb_aftertax DOUBLE,
    lgcb_aftertax_parent DOUBLE,
    first_scan DATETIME
);
CREATE TABLE IF NOT EXISTS balancesheet_jsc LIKE balance_sheet;
