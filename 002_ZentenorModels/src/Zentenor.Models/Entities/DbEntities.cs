/*
 * Maps the program's entity classes onto one relational database through EF Core. It picks SQLite,
 * MySQL or SQL Server from the provider name of a single configured connection string.
 * OnConfiguring sets the provider first, and ConfigureConventions and OnModelCreating later read
 * that choice back through Database, so their checks work only because configuration runs before
 * the model is built. OnModelCreating marks many text columns as non-Unicode, links companies,
 * people, positions, exchanges and events by foreign keys, and declares composite primary keys. It
 * also maps three keyless result types to no table and teaches the query translator to turn two
 * EF6 DbFunctions calls into each provider's own SQL.
 */
namespace Zentenor.Models.Entities
{
    using System;
    using System.Configuration;
    using System.Linq;
    using System.Data.Entity;
    using System.ComponentModel.DataAnnotations.Schema;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Storage;
    using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
    
    /// <summary>
    /// Context with only a parameterless constructor: it takes no DbContextOptions from outside, so
    /// every instance configures itself from the application's configuration file in OnConfiguring.
    /// Each instance keeps its own change tracker and its own lazy-loading scope.
    /// </summary>
    public class DbEntities : DbContext
    {
        public DbEntities()
        {
        }

        /// <summary>
        /// EF Core calls this before the model is built and before any query runs. The provider set
        /// here is what Database.IsSqlite() and Database.ProviderName report later in
        /// ConfigureConventions and OnModelCreating.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Reads the entry named DbEntities from the connectionStrings section of the
            // configuration file. The entry must exist: if it does not, the indexer returns null
            // and reading ProviderName throws a NullReferenceException before any provider is set.
            var connection = ConfigurationManager.ConnectionStrings["DbEntities"];
            // Provider names are compared exactly, case included. Only these two strings select
            // SQLite or MySQL, and any other value falls through to SQL Server. For example, both
            // "System.Data.SqlClient" and "microsoft.data.sqlite" end up on UseSqlServer.
            if (connection.ProviderName == "Microsoft.Data.Sqlite")
            {
                // Choosing SQLite here also switches on the SQLite-only conventions in
                // ConfigureConventions and the SQLite translations at the end of OnModelCreating.
                optionsBuilder.UseSqlite(connection.ConnectionString);
            }
            else if (connection.ProviderName == "MySql.Data.MySqlClient")
            {
                // UseMySQL comes from the MySql.EntityFrameworkCore provider, and OnModelCreating
                // tests that provider's name, not this configuration string, to pick the MySQL
                // translations. The two strings differ, so both must be kept in step if the MySQL
                // provider changes.
                optionsBuilder.UseMySQL(connection.ConnectionString);
            }
            else
            {
                optionsBuilder.UseSqlServer(connection.ConnectionString);
            }
            // Proxies require every navigation property on every entity to be virtual and the
            // entity classes to be unsealed; EF Core checks this when it builds the model and
            // throws if one is not. Each navigation then runs its own query on first access, which
            // needs the context not yet disposed.
            optionsBuilder.UseLazyLoadingProxies();
        }

        /// <summary>
        /// Runs before OnModelCreating while the model is built, and by then OnConfiguring has set
        /// the provider, so Database.IsSqlite() already gives the configured answer. On SQL Server
        /// and MySQL nothing is changed here.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // SQLite can't take the Max of a TimeSpan (the minute tables' time): there it keeps times as ticks;
            // and it compares text without regard to case, as SQL Server's collation does
            if (Database.IsSqlite())
            {
                // Every TimeSpan property in the model is stored as its tick count, 10,000,000 per
                // second, so ordering and Max become integer operations. For example, 09:15:00 is
                // 33,300 seconds and is stored as 333,000,000,000.
                configurationBuilder.Properties<TimeSpan>().HaveConversion<long>();
                // NOCASE applies to every string column in the model, so equality, ordering and
                // unique indexes ignore case on SQLite. SQLite's NOCASE folds only the ASCII
                // letters A to Z, so letters outside ASCII still compare with case.
                configurationBuilder.Properties<string>().UseCollation("NOCASE");
            }
        }

        /// <summary>
        /// EF Core fills these DbSet properties when the context is created. Unless an entity class
        /// names its table itself, EF Core also takes the table name from the property name, so
        /// renaming one of these properties can rename the table it reads.
        /// </summary>
        public virtual DbSet<bcpt_data> bcpt_data { get; set; }
        public virtual DbSet<bcpt_report_type> bcpt_report_type { get; set; }
        public virtual DbSet<bcpt_source> bcpt_source { get; set; }
        public virtual DbSet<bctc_cdkt_cate> bctc_cdkt_cate { get; set; }
        public virtual DbSet<bctc_cdkt_nam> bctc_cdkt_nam { get; set; }
        public virtual DbSet<bctc_cdkt_quy> bctc_cdkt_quy { get; set; }
        public virtual DbSet<bctc_kqkd_cate> bctc_kqkd_cate { get; set; }
        public virtual DbSet<bctc_kqkd_nam> bctc_kqkd_nam { get; set; }
        public virtual DbSet<bctc_kqkd_quy> bctc_kqkd_quy { get; set; }
        public virtual DbSet<business_company> business_company { get; set; }
        public virtual DbSet<business_type> business_type { get; set; }
        public virtual DbSet<company_child> company_child { get; set; }
        public virtual DbSet<company_group_personal> company_group_personal { get; set; }
        public virtual DbSet<company_person_position_map> company_person_position_map { get; set; }
        public virtual DbSet<cstc_hientai> cstc_hientai { get; set; }
        public virtual DbSet<cstc_nam> cstc_nam { get; set; }
        public virtual DbSet<cstc_quy> cstc_quy { get; set; }
        public virtual DbSet<current_exchange_index_minute> current_exchange_index_minute { get; set; }
        public virtual DbSet<current_index> current_index { get; set; }
        public virtual DbSet<debt_bank> debt_bank { get; set; }
        public virtual DbSet<debt_category> debt_category { get; set; }
        public virtual DbSet<event_cotuc> event_cotuc { get; set; }
        public virtual DbSet<event_hop_dhcd> event_hop_dhcd { get; set; }
        public virtual DbSet<event_ny_canhbao> event_ny_canhbao { get; set; }
        public virtual DbSet<event_ny_gdld> event_ny_gdld { get; set; }
        /// <summary>
        /// Here the property name differs from the type name: queries use events while the type is
        /// _event. The same holds for exchanges, personals, positions, professions and
        /// shareholders.
        /// </summary>
        public virtual DbSet<_event> events { get; set; }
        public virtual DbSet<exchange_index_minute> exchange_index_minute { get; set; }
        public virtual DbSet<exchange_rate> exchange_rate { get; set; }
        public virtual DbSet<exchanx> exchanges { get; set; }
        public virtual DbSet<finacial_balance_sheet> finacial_balance_sheet { get; set; }
        public virtual DbSet<finacial_income_statement> finacial_income_statement { get; set; }
        public virtual DbSet<finacial_ratios> finacial_ratios { get; set; }
        public virtual DbSet<finance_target> finance_target { get; set; }
        public virtual DbSet<finance_targets> finance_targets { get; set; }
        public virtual DbSet<financial_report_file> financial_report_file { get; set; }
        public virtual DbSet<news> news { get; set; }
        public virtual DbSet<order_list> order_list { get; set; }
        public virtual DbSet<person_stock> person_stock { get; set; }
        public virtual DbSet<personal> personals { get; set; }
        public virtual DbSet<personal_group> personal_group { get; set; }
        public virtual DbSet<personal_history> personal_history { get; set; }
        public virtual DbSet<personal_relationship> personal_relationship { get; set; }
        public virtual DbSet<personal_stock_date> personal_stock_date { get; set; }
        public virtual DbSet<position> positions { get; set; }
        public virtual DbSet<profession> professions { get; set; }
        public virtual DbSet<rp_personal_hightest_asset> rp_personal_hightest_asset { get; set; }
        public virtual DbSet<shareholder> shareholders { get; set; }
        public virtual DbSet<stats_request_code> stats_request_code { get; set; }
        public virtual DbSet<stock_code> stock_code { get; set; }
        public virtual DbSet<stock_current_index_minute> stock_current_index_minute { get; set; }
        public virtual DbSet<stock_data> stock_data { get; set; }
        public virtual DbSet<stock_data_date> stock_data_date { get; set; }
        public virtual DbSet<stock_data_match_ndtnn_date> stock_data_match_ndtnn_date { get; set; }
        public virtual DbSet<stock_data_order_date> stock_data_order_date { get; set; }
        public virtual DbSet<stock_index_minute> stock_index_minute { get; set; }
        public virtual DbSet<stock_index_minute_x_day> stock_index_minute_x_day { get; set; }
        public virtual DbSet<stock_market_total> stock_market_total { get; set; }
        public virtual DbSet<stock_world> stock_world { get; set; }
        public virtual DbSet<stock_world_current_index> stock_world_current_index { get; set; }
        public virtual DbSet<stock_world_data_date> stock_world_data_date { get; set; }
        public virtual DbSet<sys_config_common> sys_config_common { get; set; }
        public virtual DbSet<technical_terms> technical_terms { get; set; }
        public virtual DbSet<technical_terms_category> technical_terms_category { get; set; }
        public virtual DbSet<technical_terms_linked> technical_terms_linked { get; set; }
        public virtual DbSet<vi_mo_api_sanluong_xnk> vi_mo_api_sanluong_xnk { get; set; }
        public virtual DbSet<vi_mo_api_xnk_part> vi_mo_api_xnk_part { get; set; }
        public virtual DbSet<vi_mo_bond> vi_mo_bond { get; set; }
        public virtual DbSet<vi_mo_by_country> vi_mo_by_country { get; set; }
        public virtual DbSet<vi_mo_cpi> vi_mo_cpi { get; set; }
        public virtual DbSet<vi_mo_cpi_gold> vi_mo_cpi_gold { get; set; }
        public virtual DbSet<vi_mo_credit_bad> vi_mo_credit_bad { get; set; }
        public virtual DbSet<vi_mo_credit_increase> vi_mo_credit_increase { get; set; }
        public virtual DbSet<vi_mo_dsld> vi_mo_dsld { get; set; }
        public virtual DbSet<vi_mo_exchange_rate_daily> vi_mo_exchange_rate_daily { get; set; }
        public virtual DbSet<vi_mo_fdi> vi_mo_fdi { get; set; }
        public virtual DbSet<vi_mo_fdi_linh_vuc> vi_mo_fdi_linh_vuc { get; set; }
        public virtual DbSet<vi_mo_fdi_nganh> vi_mo_fdi_nganh { get; set; }
        public virtual DbSet<vi_mo_fdi_nuoc> vi_mo_fdi_nuoc { get; set; }
        public virtual DbSet<vi_mo_fdi_province> vi_mo_fdi_province { get; set; }
        public virtual DbSet<vi_mo_foreign_reserve> vi_mo_foreign_reserve { get; set; }
        public virtual DbSet<vi_mo_gdp> vi_mo_gdp { get; set; }
        public virtual DbSet<vi_mo_population> vi_mo_population { get; set; }
        public virtual DbSet<vi_mo_product> vi_mo_product { get; set; }
        public virtual DbSet<vi_mo_xnk> vi_mo_xnk { get; set; }
        public virtual DbSet<vimo_cate> vimo_cate { get; set; }
        public virtual DbSet<vimo_data> vimo_data { get; set; }
        public virtual DbSet<bctc_type_view> bctc_type_view { get; set; }
        public virtual DbSet<company_management> company_management { get; set; }
        public virtual DbSet<crawler_company> crawler_company { get; set; }
        /// <summary>
        /// These three sets hold the keyless result types configured near the end of
        /// OnModelCreating; they can be queried but not added to or saved.
        /// </summary>
        public virtual DbSet<BalanceSheetResult> BalanceSheetResults { get; set; }
        public virtual DbSet<zentenor_Company_LoadFinanceTopEPS_Result> zentenor_Company_LoadFinanceTopEPS { get; set; }
        public virtual DbSet<zentenor_LoadStockHolderPersonalSpecial_Result> zentenor_LoadStockHolderPersonalSpecial { get; set; }

        /// <summary>
        /// Fluent settings here override data-annotation attributes on the entity classes wherever
        /// both set the same thing. EF Core by default builds and caches this model once per
        /// context type, so the provider branches below are taken once, for the configured
        /// provider.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // IsUnicode(false) makes the column a non-Unicode text type where the provider has
            // one, such as varchar instead of nvarchar on SQL Server, so characters outside the
            // column's code page are not kept. The same holds for each IsUnicode(false) call
            // below.
            modelBuilder.Entity<bcpt_data>()
                .Property(e => e.operator_id)
                .IsUnicode(false);

            modelBuilder.Entity<bcpt_data>()
                .Property(e => e.crawler_by)
                .IsUnicode(false);

            modelBuilder.Entity<bctc_cdkt_nam>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<bctc_cdkt_quy>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<bctc_kqkd_nam>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<bctc_kqkd_quy>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.phone)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.website)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.email)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.en_name)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.ms_kinhdoanh)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.logo)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.profession_zentenor)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.profession_naics)
                .IsUnicode(false);

            modelBuilder.Entity<business_company>()
                .Property(e => e.profession_gics)
                .IsUnicode(false);

            // Restrict means deleting a business_company never deletes or clears its
            // company_person_position_map rows. If dependents still refer to it, SaveChanges fails
            // instead. The same holds for every relationship below marked Restrict.
            modelBuilder.Entity<business_company>()
                .HasMany(e => e.company_person_position_map)
                .WithOne(e => e.business_company)
                .HasForeignKey(e => e.id_company)
                .OnDelete(DeleteBehavior.Restrict);

            // With no OnDelete, EF Core picks the delete behavior from id_company's nullability:
            // cascade when it is required, ClientSetNull when it is optional. The same default
            // applies to the exchanx to business_company link and the four event links.
            modelBuilder.Entity<business_company>()
                .HasMany(e => e.news)
                .WithOne(e => e.business_company)
                .HasForeignKey(e => e.id_company);

            // The shareholder side points at its company through current_company_id, so that
            // column, not company_code, is what this navigation follows.
            modelBuilder.Entity<business_company>()
                .HasMany(e => e.shareholders)
                .WithOne(e => e.business_company)
                .HasForeignKey(e => e.current_company_id)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<business_type>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<company_child>()
                .Property(e => e.company_code)
                .IsUnicode(false);

            modelBuilder.Entity<company_child>()
                .Property(e => e.company_child_code)
                .IsUnicode(false);

            modelBuilder.Entity<company_person_position_map>()
                .Property(e => e.stock_code)
                .IsUnicode(false);

            modelBuilder.Entity<cstc_hientai>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<cstc_nam>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<cstc_quy>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<current_exchange_index_minute>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<current_index>()
                .Property(e => e.exchange_code)
                .IsUnicode(false);

            modelBuilder.Entity<current_index>()
                .Property(e => e.stock_code)
                .IsUnicode(false);

            modelBuilder.Entity<debt_bank>()
                .Property(e => e.code)
                .IsUnicode(false);

            // One-to-one with the foreign key on event_cotuc.event_id, so EF Core gives event_id a
            // unique index and each _event has at most one event_cotuc. The same shape repeats for
            // event_hop_dhcd, event_ny_canhbao and event_ny_gdld, so one event carries at most one
            // detail row of each of these four kinds.
            modelBuilder.Entity<event_cotuc>()
                .HasOne(e => e._event)
                .WithOne(e => e.event_cotuc)
                .HasForeignKey<event_cotuc>(e => e.event_id);

            modelBuilder.Entity<event_hop_dhcd>()
                .HasOne(e => e._event)
                .WithOne(e => e.event_hop_dhcd)
                .HasForeignKey<event_hop_dhcd>(e => e.event_id);

            modelBuilder.Entity<event_ny_canhbao>()
                .HasOne(e => e._event)
                .WithOne(e => e.event_ny_canhbao)
                .HasForeignKey<event_ny_canhbao>(e => e.event_id);

            modelBuilder.Entity<event_ny_gdld>()
                .HasOne(e => e._event)
                .WithOne(e => e.event_ny_gdld)
                .HasForeignKey<event_ny_gdld>(e => e.event_id);

            modelBuilder.Entity<_event>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<exchange_index_minute>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<exchange_rate>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<exchanx>()
                .Property(e => e.code)
                .IsUnicode(false);

            // exchanx is the principal of three relationships: business_company through
            // exchange_id, and current_index and stock_code through vs_exchange_id. Only the last
            // two are Restrict.
            modelBuilder.Entity<exchanx>()
                .HasMany(e => e.business_company)
                .WithOne(e => e.exchanx)
                .HasForeignKey(e => e.exchange_id);

            modelBuilder.Entity<exchanx>()
                .HasMany(e => e.current_index)
                .WithOne(e => e.exchanx)
                .HasForeignKey(e => e.vs_exchange_id)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<exchanx>()
                .HasMany(e => e.stock_code)
                .WithOne(e => e.exchanx)
                .HasForeignKey(e => e.vs_exchange_id)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<finacial_balance_sheet>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_balance_sheet>()
                .Property(e => e.current_assets)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_balance_sheet>()
                .Property(e => e.total_assets)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_balance_sheet>()
                .Property(e => e.liabilities)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_balance_sheet>()
                .Property(e => e.short_term_liabilities)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_balance_sheet>()
                .Property(e => e.owner_equity)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_balance_sheet>()
                .Property(e => e.minority_interest)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_income_statement>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_income_statement>()
                .Property(e => e.net_revenue)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_income_statement>()
                .Property(e => e.gross_profit)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_income_statement>()
                .Property(e => e.operating_profit)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_income_statement>()
                .Property(e => e.profit_after_tax)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_income_statement>()
                .Property(e => e.net_profit)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_ratios>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_ratios>()
                .Property(e => e.trailing_eps)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_ratios>()
                .Property(e => e.book_value_per_share)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_ratios>()
                .Property(e => e.p_e)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_ratios>()
                .Property(e => e.ros)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_ratios>()
                .Property(e => e.roea)
                .IsUnicode(false);

            modelBuilder.Entity<finacial_ratios>()
                .Property(e => e.roaa)
                .IsUnicode(false);

            modelBuilder.Entity<finance_target>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<finance_targets>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<financial_report_file>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<financial_report_file>()
                .Property(e => e.url_cafef)
                .IsUnicode(false);

            modelBuilder.Entity<financial_report_file>()
                .Property(e => e.path_local)
                .IsUnicode(false);

            modelBuilder.Entity<news>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<person_stock>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<person_stock>()
                .Property(e => e.last_update)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .Property(e => e.personal_code)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .Property(e => e.cmt)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .Property(e => e.dien_thoai)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .Property(e => e.email)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .Property(e => e.id_user_cafef)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .Property(e => e.id_user_vietstock)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .Property(e => e.url_user_cafef)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .Property(e => e.anh)
                .IsUnicode(false);

            modelBuilder.Entity<personal>()
                .HasMany(e => e.company_person_position_map)
                .WithOne(e => e.personal)
                .HasForeignKey(e => e.id_person)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<personal>()
                .HasMany(e => e.person_stock)
                .WithOne(e => e.personal)
                .HasForeignKey(e => e.person_id)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<personal>()
                .HasMany(e => e.personal_history)
                .WithOne(e => e.personal)
                .HasForeignKey(e => e.personalId)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<personal_group>()
                .Property(e => e.personal_code)
                .IsUnicode(false);

            modelBuilder.Entity<personal_group>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<personal_relationship>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<personal_stock_date>()
                .Property(e => e.stock_code)
                .IsUnicode(false);

            modelBuilder.Entity<position>()
                .HasMany(e => e.company_person_position_map)
                .WithOne(e => e.position)
                .HasForeignKey(e => e.id_position)
                .OnDelete(DeleteBehavior.Restrict);

            modelBuilder.Entity<profession>()
                .Property(e => e.code_map)
                .IsUnicode(false);

            modelBuilder.Entity<profession>()
                .Property(e => e.map_zentenor)
                .IsUnicode(false);

            modelBuilder.Entity<profession>()
                .Property(e => e.map_gics)
                .IsUnicode(false);

            modelBuilder.Entity<profession>()
                .Property(e => e.map_naics)
                .IsUnicode(false);

            modelBuilder.Entity<rp_personal_hightest_asset>()
                .Property(e => e.all_code)
                .IsUnicode(false);

            modelBuilder.Entity<rp_personal_hightest_asset>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<shareholder>()
                .Property(e => e.company_code)
                .IsUnicode(false);

            modelBuilder.Entity<shareholder>()
                .Property(e => e.last_review)
                .IsUnicode(false);

            modelBuilder.Entity<stats_request_code>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_code>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_code>()
                .Property(e => e.vs_exchange_code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_current_index_minute>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_current_index_minute>()
                .Property(e => e.exchange_code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_data>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_data_date>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_data_match_ndtnn_date>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_data_order_date>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_index_minute>()
                .Property(e => e.code)
                .IsUnicode(false);

            // Precision 0 keeps no fractional seconds on SQL Server, so 09:15:00.4 and 09:15:00
            // are stored as the same value. Because time is part of this table's key, two rows for
            // one code within the same second share a key.
            modelBuilder.Entity<stock_index_minute>()
                .Property(e => e.time)
                .HasPrecision(0);

            modelBuilder.Entity<stock_index_minute>()
                .Property(e => e.exchange_code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_index_minute_x_day>()
                .Property(e => e.code)
                .IsUnicode(false);

            // Same precision as stock_index_minute; here time sits in the key together with code
            // and date.
            modelBuilder.Entity<stock_index_minute_x_day>()
                .Property(e => e.time)
                .HasPrecision(0);

            modelBuilder.Entity<stock_index_minute_x_day>()
                .Property(e => e.exchange_code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_world>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_world>()
                .Property(e => e.investing_code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_world_current_index>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<stock_world_current_index>()
                .Property(e => e.currency)
                .IsUnicode(false);

            modelBuilder.Entity<stock_world_data_date>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<sys_config_common>()
                .Property(e => e.code)
                .IsUnicode(false);

            modelBuilder.Entity<sys_config_common>()
                .Property(e => e.data)
                .IsUnicode(false);

            modelBuilder.Entity<technical_terms>()
                .Property(e => e.link)
                .IsUnicode(false);

            // keys of several [Key, Column(Order = n)] columns
            modelBuilder.Entity<cstc_quy>().HasKey(e => new { e.code, e.year, e.quarter });
            // The order inside each anonymous type is the key's column order, and the leading
            // column decides which lookups the primary-key index can seek. stock_data, led by
            // date, serves one date across codes, while stock_index_minute, led by code, serves
            // one code over time.
            modelBuilder.Entity<current_index>().HasKey(e => new { e.vs_exchange_id, e.vs_stock_id });
            // One row per minute per code. A second instance with the same date, hour, minute and
            // code throws when attached to a context that already tracks that key, and SaveChanges
            // fails if the row is already in the table.
            modelBuilder.Entity<exchange_index_minute>().HasKey(e => new { e.date, e.hour, e.minute, e.code });
            modelBuilder.Entity<exchange_rate>().HasKey(e => new { e.date, e.code });
            modelBuilder.Entity<finacial_balance_sheet>().HasKey(e => new { e.code, e.year, e.quy, e.type });
            modelBuilder.Entity<finacial_income_statement>().HasKey(e => new { e.code, e.year, e.quy, e.type });
            modelBuilder.Entity<finacial_ratios>().HasKey(e => new { e.code, e.year, e.quy, e.type });
            modelBuilder.Entity<stats_request_code>().HasKey(e => new { e.code, e.date });
            modelBuilder.Entity<stock_data>().HasKey(e => new { e.date, e.code });
            modelBuilder.Entity<stock_data_date>().HasKey(e => new { e.date, e.code });
            modelBuilder.Entity<stock_data_match_ndtnn_date>().HasKey(e => new { e.date, e.code });
            modelBuilder.Entity<stock_data_order_date>().HasKey(e => new { e.date, e.code });
            // Here time alone carries the moment, so the key is code plus time. The next key adds
            // date, so the same code and time may appear once per date.
            modelBuilder.Entity<stock_index_minute>().HasKey(e => new { e.code, e.time });
            modelBuilder.Entity<stock_index_minute_x_day>().HasKey(e => new { e.code, e.date, e.time });
            modelBuilder.Entity<stock_world_data_date>().HasKey(e => new { e.date, e.code });

            // rows read only by SQL (SqlQuery): no table of their own
            modelBuilder.Entity<BalanceSheetResult>().HasNoKey().ToTable((string)null);
            // A keyless type is never tracked, so its instances can't be added, updated or deleted
            // through the context, and migrations create no table for it. The SQL that fills it
            // must return columns whose names match its properties.
            modelBuilder.Entity<zentenor_Company_LoadFinanceTopEPS_Result>().HasNoKey().ToTable((string)null);
            modelBuilder.Entity<zentenor_LoadStockHolderPersonalSpecial_Result>().HasNoKey().ToTable((string)null);

            // EF6's DbFunctions, translated for the active provider
            var truncateTime = modelBuilder.HasDbFunction(typeof(System.Data.Entity.DbFunctions).GetMethod(nameof(System.Data.Entity.DbFunctions.TruncateTime)));
            // HasDbFunction binds these EF6 static methods so LINQ calling them is translated to
            // SQL. Their EF6 bodies throw when run in memory, so such calls work only inside a
            // query that EF Core translates.
            var createDateTime = modelBuilder.HasDbFunction(typeof(System.Data.Entity.DbFunctions).GetMethod(nameof(System.Data.Entity.DbFunctions.CreateDateTime)));
            // Reads back the provider chosen in OnConfiguring and gives both functions that
            // provider's translation; the last branch is the SQL Server fallback.
            if (Database.IsSqlite())
            {
                // datetime(x, 'start of day') keeps the date and sets the time to 00:00:00,
                // returning SQLite text. The flags true and false mean a null x gives a null
                // result, while the fixed modifier never does.
                truncateTime.HasTranslation(args => new SqlFunctionExpression("datetime",
                    new[] { args[0], new SqlFragmentExpression("'start of day'") }, true, new[] { true, false }, typeof(DateTime), null));
                // printf formats each part with zero padding, the year to four digits and the rest
                // to two. Month 3, day 5, hour 9, minute 7 and second 0 give -03-05 09:07:00 after
                // the year. Only the format fragment is marked not to spread null, so a null part
                // makes the result null.
                createDateTime.HasTranslation(args => new SqlFunctionExpression("printf",
                    new[] { new SqlFragmentExpression("'%04d-%02d-%02d %02d:%02d:%02d'") }.Concat(args), true, new[] { false }.Concat(args.Select(a => true)), typeof(DateTime), null));
            }
            else if (Database.ProviderName == "MySql.EntityFrameworkCore")
            {
                // The provider's type mapping for string, looked up once while the model is built,
                // is given to the inner CONCAT_WS call so the translator knows that intermediate
                // value is text.
                var text = this.GetService<IRelationalTypeMappingSource>().FindMapping(typeof(string));
                // DATE(x) drops the time part; a null argument yields null.
                truncateTime.HasTranslation(args => new SqlFunctionExpression("DATE", args, true, new[] { true }, typeof(DateTime), null));
                // The parts are joined with single spaces and parsed back by STR_TO_DATE, where
                // %c, %e and %k accept month, day and hour without leading zeros. Year Y, month 3,
                // day 5, hour 9, minute 7 and second 0 become 'Y 3 5 9 7 0' before parsing.
                createDateTime.HasTranslation(args => new SqlFunctionExpression("STR_TO_DATE", new SqlExpression[] {
                    new SqlFunctionExpression("CONCAT_WS", new[] { new SqlFragmentExpression("' '") }.Concat(args), true, new[] { false }.Concat(args.Select(a => true)), typeof(string), text),
                    new SqlFragmentExpression("'%Y %c %e %k %i %s'") }, true, new[] { true, false }, typeof(DateTime), null));
            }
            else
            {
                // CONVERT(date, x) keeps only the date part. The bare word date is a fragment that
                // never makes the result null, while a null x does.
                truncateTime.HasTranslation(args => new SqlFunctionExpression("CONVERT",
                    new[] { new SqlFragmentExpression("date"), args[0] }, true, new[] { false, true }, typeof(DateTime), null));
                // DATETIMEFROMPARTS needs a seventh argument for fractions, so a literal 0 follows
                // the six parts and the null flags get a matching false at the end. SQL Server
                // raises an error for parts that form no valid moment, such as month 13.
                createDateTime.HasTranslation(args => new SqlFunctionExpression("DATETIMEFROMPARTS",
                    args.Append(new SqlFragmentExpression("0")), true, args.Select(a => true).Append(false), typeof(DateTime), null));
            }
        }
    }
}
