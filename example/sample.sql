delete from dt_loginusers where firmnumber = '0001';
delete from dt_firmoptions where firmnumber = '0001';
insert into dt_loginusers (firmnumber, userkey, username, active) values ('0001', 'datum', 'Datum head office', 1);
insert into dt_firmoptions (firmnumber, reportorder, ignoredecimal, runningbalance, globalonmarket, globalosonly, financialsorting) values ('0001', 'C', 'N', 'Y', 'N', 'N', 'Y');
delete from tb_bankmaster where firmcode = 1;
insert into tb_bankmaster (firmcode, bank, banker, to_acno, from_acno, floating_limit, isdefault, optionbl, displaybank, effect, orderno) values (1, 2024, 11, 500100, 'HDFC-0001', 250000, 'Y', 'N', 1, 'Y', 1);
insert into tb_bankmaster (firmcode, bank, banker, to_acno, from_acno, floating_limit, isdefault, optionbl, displaybank, effect, orderno) values (1, 2024, 12, 500200, 'ICIC-0002', 100000, 'N', 'N', 1, 'Y', 2);
