-- Datum's own tables, views and database code that the jobs read (PostgreSQL with orafce;
-- plain DDL that Oracle also takes where possible).

create table sequence (
  firmid numeric(10),
  firmnumber varchar(10),
  financialyear varchar(8)
);

create table cinmaster (
  firmid numeric(10),
  yrgroup varchar(8),
  fname varchar(100),
  frmname2 varchar(50),
  frmname3 varchar(50),
  port numeric(6)
);

create table sparemst (
  module_type varchar(20),
  submodule_type varchar(50),
  key_value varchar(200)
);

create table clientmaster (
  firmnumber varchar(10),
  financialyear numeric(8),
  clientcode varchar(20),
  clientname varchar(100),
  familycode varchar(20),
  subfamilycode varchar(20),
  clienttype varchar(10),
  branchcode varchar(20),
  dealercode varchar(20),
  curdealercode varchar(20),
  teamleader varchar(20),
  introducer varchar(20),
  relationship varchar(20),
  address1 varchar(100),
  address2 varchar(100),
  city varchar(50),
  pincode varchar(10),
  phone varchar(20),
  email varchar(100),
  pan varchar(10),
  activeflag char(1)
);

create table familymaster (
  firmnumber varchar(10),
  familycode varchar(20),
  familyname varchar(100)
);

create table cashtrades (
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  buysell char(1),
  tradetype char(1),
  quantity numeric(18,4),
  marketrate numeric(18,4),
  brokerage numeric(18,4)
);

create table gttaxable_exposure_bm (
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  buyqty numeric(18,4),
  buyvalue numeric(18,4),
  sellqty numeric(18,4),
  sellvalue numeric(18,4),
  brokerage numeric(18,4)
);

create table refundadjust (
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  refundamount numeric(18,4)
);

create table cldbf_acct (
  firm_cd varchar(10),
  fin_year numeric(4),
  branch_cd varchar(10),
  cl_code varchar(20),
  tcode varchar(10),
  custodyclient varchar(3),
  exc_cd varchar(10),
  service_tax varchar(10),
  service_tax_type varchar(10),
  insurance_chrg_type varchar(10),
  insurance_perc numeric(12,4),
  ins_upto numeric(16,2),
  sebi_tax varchar(10),
  brok_app_id varchar(10),
  brok_sch_fr_dt date,
  brok_sch_tot_dt date,
  stt_applicable varchar(3),
  client_type varchar(10),
  exp_dt_date date,
  minimum_brok_app_amc numeric(16,2),
  exaccgrpcd varchar(10),
  trade_brokerage_mode varchar(10),
  user_id varchar(20),
  subbroker varchar(10),
  instructionexch varchar(10),
  instructionsp varchar(10),
  instructioncm varchar(10),
  exettd varchar(3),
  categorycd varchar(10),
  fathhusfname varchar(100),
  date10 date,
  name2 varchar(100)
);

create table pqr_acct_b (
  acc_code varchar(10),
  branch_name varchar(100),
  eff_fr_dt date,
  eff_to_dt date
);

create table party_mst (
  acc_cd varchar(20),
  l_name varchar(100),
  eff_fr_dt date,
  eff_to_dt date,
  tel varchar(20),
  tel_mob varchar(20),
  email varchar(100),
  website_add varchar(100),
  bank_name varchar(100),
  ac_nmbr varchar(30),
  br_name varchar(100),
  br_add1 varchar(200),
  party_pan_gir_no varchar(20),
  party_pan_gir_date date
);

create table party_general (
  party_code varchar(20),
  msei_memb_no varchar(20),
  use2_memb_no varchar(20),
  kya_sr_no varchar(20),
  account_no varchar(30),
  feedtype varchar(10)
);

create table pqr_cm_master (
  firm_cd varchar(10),
  indcd varchar(10),
  branch_cd varchar(10),
  branch_name varchar(100),
  invisible varchar(1),
  exchdisplay varchar(20)
);

create table pqr_zn_master (
  firm_cd varchar(10),
  zone_cd varchar(10),
  zone_name varchar(100),
  region_cd varchar(10),
  region_name varchar(100),
  head_cd varchar(10),
  head_name varchar(100)
);

create table t (
  firm_cd varchar(10),
  isin varchar(12),
  isin_desc varchar(100)
);

create table party_br_mast (
  party_code varchar(20),
  br_type varchar(10),
  br_cd varchar(10),
  br_name varchar(100),
  apply_min_brok varchar(1),
  n_brok numeric(12,4)
);

create table party_br_type (
  br_cd varchar(10),
  br_typ_name varchar(100)
);

create table cldbf_bankdet (
  party_code varchar(20),
  micr_no varchar(20),
  bank_acct_no varchar(30),
  bank_acct_type varchar(10),
  other_bank_ac_no varchar(30),
  other_bank_ac_type varchar(10),
  def_acc_flag varchar(1),
  user_id varchar(20)
);

create table bank_upd (
  ac_cd varchar(20),
  bank_code varchar(10),
  bank_name varchar(100)
);

create table mbrokslab (
  abserial varchar(20),
  qty_slab_from numeric(18,4),
  qty_slab_to numeric(18,4),
  amount_slab_from numeric(18,2),
  amount_slab_to numeric(18,2),
  brokerage_rate numeric(12,4)
);

create table cmpscrips (
  firm_number varchar(10),
  exchange varchar(10),
  segment varchar(10),
  scrips_broketype varchar(4),
  scrips_branchcode varchar(10),
  scrips_subbroker varchar(10),
  scrips_clientcode varchar(20),
  scrips_scripirevl varchar(20)
);

create schema if not exists mstapp;

create table if not exists mstapp.mst_firm (firm_cd varchar(10), firm_name varchar(100), firmname varchar(100));
