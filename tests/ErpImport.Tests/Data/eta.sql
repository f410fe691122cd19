-- An Eta source database for the importer tests: the tables DPEta reads, three or more rows each,
-- one with a harmless mistake (a blank name or an unknown code). Eta's master database is made by
-- the test as ETA_MASTERV8 (KDVKISIM).
CREATE TABLE CARKART (CARKOD nvarchar(20), CARUNVAN nvarchar(100), CARUNVAN2 nvarchar(50), CARUNVAN3 nvarchar(50), CARYETKILI nvarchar(50),
    CARODASICILNO nvarchar(20), CAROZKOD1 nvarchar(30), CAROZKOD2 nvarchar(30), CAROZKOD3 nvarchar(30), CAROZKOD4 nvarchar(30), CAROZKOD5 nvarchar(30),
    CARVERDAIRE nvarchar(50), CARVERHESNO nvarchar(20), CARACIK1 nvarchar(100), CARACIK2 nvarchar(100), CARACIK3 nvarchar(100), CARACIK4 nvarchar(100),
    CARACIK5 nvarchar(100), CARRISKLIMIT decimal(18,2), CARISKYUZ decimal(18,2), CARBAKIYE decimal(18,2))
INSERT INTO CARKART VALUES
    ('E001', N'Eta Müşteri Bir', '', '', N'Ali', '', N'BÖLGE 1', '', '', '', '', N'Beşiktaş', '1111111111', N'İlk not', '', '', '', '', 2000, 5, 300),
    ('E002', N'Eta Müşteri İki', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', 0, 0, -120),
    ('E003', N'', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', 0, 0, 0)
CREATE TABLE ADRESLER (ADRKOD1 nvarchar(20), ADRITEMNO int, ADRADRES1 nvarchar(100), ADRADRES2 nvarchar(100), ADRADRES3 nvarchar(100), ADRIL nvarchar(50),
    ADRILCE nvarchar(50), ADRPOSTAKOD nvarchar(10), ADRULKE nvarchar(30), ADRTEL1 nvarchar(20), ADRTEL2 nvarchar(20), ADRTEL3 nvarchar(20),
    ADRFAX1 nvarchar(20), ADREMAIL1 nvarchar(50))
INSERT INTO ADRESLER VALUES ('E001', 1, N'Barbaros Bulvarı 1', N'Kat 2', '', N'İSTANBUL', N'BEŞİKTAŞ', '34353', N'TÜRKİYE', '2121234567', '', '', '', 'info@eta.com'),
    ('E002', 1, N'Atatürk Bulvarı 9', '', '', N'ANKARA', N'YOK İLÇE', '06000', '', '', '', '', '', ''),
    ('EYOK', 1, N'Sahipsiz', '', '', '', '', '', '', '', '', '', '', '')
CREATE TABLE STKFIYTIP (STKFTFIYNO int, STKFTFIYTIPI int, STKFTFIYADI nvarchar(50), STKFTFIYKDVFLAG int)
INSERT INTO STKFIYTIP VALUES (1, 2, N'PERAKENDE', 1), (2, 2, N'ETA TOPTAN', 0), (3, 1, N'ALIŞ', 0)
CREATE TABLE STKBIRIM (STKBIRIMAD nvarchar(20), STKBIRIMCARPAN decimal(18,2))
INSERT INTO STKBIRIM VALUES ('ADET', 1), ('KOLI', 24), ('KG', 1)
CREATE TABLE STKKART (STKKOD nvarchar(20), STKCINSI nvarchar(100), STKOZKOD1 nvarchar(30), STKOZKOD2 nvarchar(30), STKOZKOD3 nvarchar(30),
    STKOZKOD4 nvarchar(30), STKOZKOD5 nvarchar(30), STKKARORAN decimal(18,2), STKYAOFIYAT decimal(18,2), STKBIRIM nvarchar(20),
    STKBIRIM2 nvarchar(20), STKBIRIM3 nvarchar(20), STKBIRIM4 nvarchar(20), STKBIRIM5 nvarchar(20), STKBRM2CAR decimal(18,2),
    STKBRM3CAR decimal(18,2), STKBRM4CAR decimal(18,2), STKBRM5CAR decimal(18,2), STKGENKDVNO int)
INSERT INTO STKKART VALUES
    ('ES001', N'Eta Kalem', N'ETA KIRTASİYE', N'ETAMARKA', '', '', '', 20, 4, 'ADET', 'KOLI', '', '', '', 24, 0, 0, 0, 3),
    ('ES002', N'Eta Şeker', N'ETA GIDA', '', '', '', '', 10, 20, 'KG', '', '', '', '', 0, 0, 0, 0, 2),
    ('ES003', N'Eta Birimsiz', '', N'YOKMARKA', '', '', '', 0, 0, '', '', '', '', '', 0, 0, 0, 0, 9)
CREATE TABLE STKFIYAT (STKFIYSTKKOD nvarchar(20), STKFIYKDVNO int, STKFIYITEMNO int, STKFIYNO int, STKFIYDOVKOD nvarchar(5), STKFIYTUTAR decimal(18,2), STKFIYKDVFLAG int)
INSERT INTO STKFIYAT VALUES ('ES001', 3, 1, 1, '', 6, 1), ('ES001', 3, 2, 2, 'USD', 0.15, 0), ('ES002', 2, 1, 1, '', 25, 1)
CREATE TABLE STKBARKOD (STKBARSTKKOD nvarchar(20), STKBARBRMNO int, STKBARKOD nvarchar(20))
INSERT INTO STKBARKOD VALUES ('ES001', 1, '8691200000016'), ('ES001', 2, '8691200000023'), ('ES002', 0, '8691200000030')
CREATE TABLE DEPO (DEPKOD nvarchar(50), DEPADI nvarchar(50))
INSERT INTO DEPO VALUES (N'ETA MERKEZ', N'Merkez'), (N'ETA ŞUBE', N'Şube'), (N'ETA BOŞ', '')
CREATE TABLE STKHAR (STKHARSTKKOD nvarchar(20), STKHARANADEPO nvarchar(50), STKHARBARKOD nvarchar(20), STKHARMIKTAR decimal(18,2), STKHARGCFLAG int, STKHARNETFIYAT decimal(18,2))
INSERT INTO STKHAR VALUES ('ES001', N'ETA MERKEZ', '8691200000016', 30, 1, 4), ('ES001', N'ETA MERKEZ', '8691200000016', 5, 2, 6),
    ('ES002', N'ETA ŞUBE', '8691200000030', 8, 2, 25), ('ESYOK', N'ETA MERKEZ', '', 3, 1, 1)
