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

create table id_m (
  firmcode numeric(10),
  id_sqno varchar(10),
  underly varchar(20),
  ex_dt date,
  ax_dt date,
  gn_no varchar(20),
  remiser varchar(1),
  exchange varchar(10),
  membercode varchar(10),
  stl_rflg varchar(1),
  led_cltyp varchar(5),
  leg numeric(2),
  trans_cat varchar(1),
  movement varchar(1),
  tot_mtm numeric(18,2),
  payin_amt numeric(18,2),
  payout_amt numeric(18,2)
);

create table gnhead (
  firmcode numeric(10),
  finyear numeric(4),
  ax_dt date,
  gn_no varchar(20),
  remiser varchar(1),
  exchange varchar(10),
  cl_code varchar(20),
  membercode varchar(10),
  orderno varchar(10),
  t_u varchar(10),
  branch_cd varchar(10),
  s_type varchar(1),
  multiplier numeric(8,2)
);

create table dpreason (
  code varchar(10),
  reason varchar(100)
);

create table contract (
  firmcode numeric(10),
  id varchar(20),
  symbol varchar(20),
  underly varchar(20),
  strikeprice numeric(18,2),
  opttype varchar(2),
  ex_dt date,
  isin varchar(12),
  buy_or_sell varchar(1),
  stl_price numeric(18,4),
  prc_base_uc numeric(18,4),
  len numeric(10),
  scripname varchar(100)
);

create table id (
  firmcode numeric(10),
  id varchar(20),
  symbol varchar(20),
  underly varchar(20),
  strikeprice numeric(18,2),
  opttype varchar(2),
  ex_dt date,
  buy_or_sell varchar(1),
  buy_uc numeric(18,4),
  sl_uc numeric(18,4),
  clpr_uc numeric(18,4),
  stklot numeric(10)
);

create table ldl6 (
  firmcode numeric(10),
  family varchar(20),
  familycodes varchar(20),
  tb_familycodes varchar(20),
  sphone varchar(20),
  radd varchar(100),
  radd1 varchar(100),
  ldl6_exg1_stat varchar(10),
  stat varchar(10),
  effect varchar(1)
);

create table optemail (
  firmcode numeric(10),
  email varchar(100)
);

create table exchangebooktype (
  firmcode numeric(10),
  exchange_cd varchar(10),
  booktype_cd varchar(10),
  description varchar(100)
);

create table tb_bankmaster (
  firmcode numeric(10),
  bank numeric(10),
  banker numeric(10),
  to_acno numeric(20),
  from_acno varchar(30),
  floating_limit numeric(18,2),
  isdefault varchar(1),
  optionbl varchar(1),
  displaybank numeric(1),
  effect varchar(1),
  orderno numeric(5)
);

create table tb_chqbook (
  firmcode numeric(10),
  finyear numeric(4),
  chqbktype varchar(10),
  bankcode varchar(10),
  refean varchar(20),
  chqlow numeric(10),
  chqhigh numeric(10),
  lastchqno numeric(10),
  threats varchar(10),
  effect varchar(1)
);

create table tb_iforder (
  firmcode numeric(10),
  finyear numeric(4),
  iford varchar(1),
  testp varchar(20),
  codes varchar(1),
  commonp varchar(20),
  intsub_terr varchar(20),
  intsub_scheme varchar(20),
  intcode varchar(20),
  dprefer_incentive numeric(1),
  intsubbr_cd varchar(10),
  intbrok_cd varchar(10),
  "freeze" date
);

create table angademand (
  firmcode numeric(10),
  demandno varchar(20)
);

create table pro_cli_m (
  firmcode numeric(10),
  finyear numeric(4),
  grp_cd varchar(5),
  pro_cli varchar(20),
  sh_name varchar(100),
  filler1 varchar(50),
  email_id varchar(100),
  cl_type varchar(5),
  base_cat varchar(10),
  mandatorysebifetchd varchar(1),
  addr1 varchar(100),
  addr2 varchar(100),
  addr3 varchar(100),
  rmaddname varchar(100),
  firm_block varchar(1),
  firm_lock varchar(1),
  frozen_dt date
);

create table firmdb (
  firmcode numeric(10),
  finyear numeric(4),
  dbid varchar(4),
  dataexists varchar(5),
  dbfnamesf varchar(100),
  dbfnames varchar(100)
);

create table client1 (
  firmcode numeric(10),
  finyear numeric(4),
  cl_code varchar(20),
  long_name varchar(100),
  cl_type varchar(5),
  branch_cd varchar(10),
  sub_broker varchar(10),
  base_cat varchar(10),
  mandatorysebifetchd varchar(1),
  addr1 varchar(100),
  addr2 varchar(100),
  addr3 varchar(100),
  rmaddname varchar(100),
  apcode varchar(10),
  pbranch varchar(10),
  filler2 varchar(50),
  frozen_dt date,
  t3_dt date,
  applycb varchar(1),
  firm_block varchar(1),
  firm_lock varchar(1),
  poaslipbno numeric(10),
  poaslipbleft numeric(10),
  poaslipbvalid varchar(1),
  medinet_cash_acid varchar(20),
  medinet_cash_seg varchar(10)
);

create table client2 (
  firmcode numeric(10),
  finyear numeric(4),
  cl_code varchar(20),
  long_name varchar(100),
  cl_type varchar(5),
  branch_cd varchar(10),
  sub_broker varchar(10),
  base_cat varchar(10),
  mandatorysebifetchd varchar(1),
  addr1 varchar(100),
  addr2 varchar(100),
  addr3 varchar(100),
  rmaddname varchar(100),
  frozen_dt date,
  firm_block varchar(1),
  firm_lock varchar(1)
);

create table dpmstg (
  dpmstgid numeric(10),
  firmcode numeric(10),
  cdslbeneficiaryid varchar(16),
  nsecmdpid varchar(16),
  apouserbranch varchar(10),
  familycode varchar(20),
  clientname varchar(100),
  clienttype varchar(10),
  shortdescription varchar(50),
  clientstatus varchar(10),
  introducer varchar(20),
  nsecmclientid varchar(20),
  nsepanno varchar(10),
  sebiregno varchar(20),
  nationality varchar(20),
  tradeaddress varchar(200),
  tradeaddcountry varchar(30),
  tradeaddline1 varchar(100),
  tradeaddline2 varchar(100),
  tradeaddline3 varchar(100),
  tradeaddline4 varchar(100),
  tradeaddpincode varchar(10),
  tradeaddphone varchar(20),
  tradeaddfax varchar(20),
  email_id varchar(100),
  mobileprefix varchar(5),
  mobileno varchar(15),
  other_email varchar(100),
  resi_phone varchar(20),
  resi_mobile varchar(15),
  resi_fax varchar(20),
  others varchar(100),
  corpo_office_email_id varchar(100),
  corpo_office_phone varchar(20),
  corpo_office_fax varchar(20),
  notes varchar(200),
  dualmarkflag varchar(1),
  dualmarkdate date,
  chequename varchar(100),
  tradelicensenumber varchar(30),
  tradelicenseexpirydate date,
  emailreq varchar(1),
  smsreqd varchar(1),
  tpflag varchar(1),
  ledgerbalance numeric(18,2),
  version numeric(5),
  lstupd_dt date,
  remiser varchar(1),
  exchange varchar(10),
  segment varchar(10),
  dpcode varchar(10),
  clientcode varchar(20),
  consid varchar(20),
  sebicatcode varchar(10),
  acstatus varchar(10),
  createdfrom varchar(20)
);

create table firmmaster (
  firmcode numeric(10),
  prodcode varchar(10),
  prodname varchar(100),
  prodabbr varchar(10),
  minbrok1 numeric(12,4),
  minbrok2 numeric(12,4),
  minbrok3 numeric(12,4)
);

create table exg (
  firmcode numeric(10),
  branch_cd varchar(10),
  hocode varchar(10),
  full_name varchar(100),
  exchange varchar(10),
  bookno varchar(10),
  group_cd varchar(5),
  zflag varchar(1),
  flag varchar(1),
  letter varchar(10)
);

create table exchange_cm (
  firmcode numeric(10),
  company_code varchar(10),
  segment varchar(10),
  sequence_type varchar(2),
  series_type varchar(1),
  id_sqno varchar(10),
  id_type varchar(1),
  start_series numeric(10),
  end_series numeric(10)
);

create table courier_m (
  firmcode numeric(10),
  finyear numeric(4),
  cour_code varchar(10),
  cour_name varchar(100),
  trn_events varchar(10),
  calculate varchar(1),
  ext_pslip varchar(1),
  doc_value numeric(18,2),
  cour_org varchar(50),
  cour_type varchar(10),
  product varchar(20),
  member varchar(20),
  cour_deals varchar(10),
  cour_pay varchar(10),
  cour_cash varchar(10),
  cour_recon varchar(10),
  cour_attd varchar(10),
  cour_line varchar(10),
  jrname varchar(50),
  other varchar(50),
  sr_name varchar(50),
  frozen_dt date
);

create table dpd_isin (
  firmcode numeric(10),
  id_sqno varchar(10),
  isin varchar(12)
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

create table tmarketrates (
  firm_number varchar(10),
  isin_code varchar(12),
  settlementdate date,
  closeprice numeric(18,4),
  msetofflag numeric(1),
  settlementtype varchar(3)
);

create table ldlimitbal_tmp (
  firmcode varchar(10),
  accode varchar(20),
  scripcode varchar(20),
  tranrdate date,
  loginid varchar(20)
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

create or replace function rowid(anyelement) returns varchar language sql immutable as $$ select md5($1::text)::varchar $$;

create or replace function rowidtochar(varchar) returns varchar language sql immutable as $$ select $1 $$;

create or replace function to_date(timestamp without time zone) returns timestamp without time zone language sql immutable as $$ select date_trunc('day', $1) $$;

create schema if not exists mstapp;

create table if not exists mstapp.mst_firm (firm_cd varchar(10), firm_name varchar(100), firmname varchar(100));
