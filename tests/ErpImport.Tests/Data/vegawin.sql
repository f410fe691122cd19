-- A VegaWin source database for the importer tests: firm 3 with period 12 (tables F0003..., F0003D0012...),
-- three or more rows each, one with a harmless mistake (a blank name or an unknown code).
CREATE TABLE TBLFIRMA (IND int, KOD nvarchar(20))
INSERT INTO TBLFIRMA VALUES (3, 'VEGA')
CREATE TABLE TBLDONEM (IND int, DONEM int, FIND int)
INSERT INTO TBLDONEM VALUES (12, 2026, 3)
CREATE TABLE TBLKODLAR (IND int, SEHIR nvarchar(50))
INSERT INTO TBLKODLAR VALUES (1, N'İSTANBUL'), (2, N'ANKARA'), (3, N'İZMİR')
GO
CREATE FUNCTION dbo.ROUNDYTL(@DEGER float) RETURNS float AS BEGIN RETURN ROUND(@DEGER, 2) END
GO
CREATE TABLE F0003TBLCARI (IND int, FIRMAKODU nvarchar(20), FIRMAADI nvarchar(100), FIRMATIPI int, TAKSITTIPI int, TAKSITGUNU int, SATISKARTI int,
    UNVANI nvarchar(100), YETKILI nvarchar(50), VERGIDAIRESI nvarchar(50), VERGINO nvarchar(20), RISKLIMITI decimal(18,2), ISKONTO decimal(18,2),
    AYLIKVADE int, OPSIYON int, KOD1 nvarchar(30), KOD2 nvarchar(30), KOD3 nvarchar(30), KOD4 nvarchar(30), KOD5 nvarchar(30), ADI nvarchar(50),
    SOYADI nvarchar(50), ISTIHBARAT nvarchar(200), UNVAN nvarchar(100), SEKTOR nvarchar(30), MARKA nvarchar(30), EMAIL nvarchar(50), URL nvarchar(50),
    TELEFON1 nvarchar(20), TELEFON2 nvarchar(20), TELEFON3 nvarchar(20), FAKS nvarchar(20), ADRESPOSTA nvarchar(200), ADRESSEVK nvarchar(200),
    ADRESFATURA nvarchar(200), GECIKMEFAIZI int, PARABIRIMI nvarchar(5), STATUS int, PERSONELNO int, SATISYAPILMASIN bit, TAHSILATYAPILMASIN bit,
    IADEFATURASIKESILMESIN bit, ODEMEYAPILMASIN bit, ODEMESEKLI int, PRIM decimal(18,2), IL nvarchar(50), SEHIR nvarchar(50), EFATURAKULLANICISI bit)
INSERT INTO F0003TBLCARI VALUES
    (100, 'V001', N'Vega Müşteri Bir', 1, 0, 10, 0, N'Vega Bir Ticaret', N'Ali Veli', N'Kadıköy', '1234567890', 5000, 5, 30, 0, N'VEGA BÖLGE', '', '', '', '', N'Ali', N'Veli',
     N'Güvenilir müşteri', '', '', '', 'bir@vega.com', 'www.vega.com', '2161234567', '', '', '', N'Posta Sok. 1', N'Sevk Cad. 2', N'Fatura Bulv. 3', 0, 'TL', 1, 0, 1, 0, 0, 0, 0, 0, N'İSTANBUL', N'KADIKÖY', 0),
    (101, 'V002', N'Vega Müşteri İki', 5, 1, 15, 0, '', '', '', '12345678901', 0, 0, 0, 0, '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', 0, 'USD', 1, 0, 0, 0, 0, 0, 0, 0, '', '', 0),
    (102, 'V003', N'', 1, 0, 0, 0, '', '', '', '', 0, 0, 0, 0, '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', 0, 'TL', 1, 0, 0, 0, 0, 0, 0, 0, '', '', 0),
    (50, 'V050', N'Vega Sistem Carisi', 1, 0, 0, 0, '', '', '', '', 0, 0, 0, 0, '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', '', 0, 'TL', 1, 0, 0, 0, 0, 0, 0, 0, '', '', 0)
CREATE TABLE F0003TBLKREMUSCUZDAN (MUSTERINO int, TCKIMLIKNO nvarchar(11), DOGUMTARIHI datetime, EVLILIKTARIHI datetime)
INSERT INTO F0003TBLKREMUSCUZDAN VALUES (100, '10000000146', '1980-02-03', NULL), (101, '', NULL, NULL), (999, '', NULL, NULL)
CREATE TABLE F0003D0012TBLCARIHAREKETLERI (FIRMANO int, PARABIRIMI nvarchar(5), BORC decimal(18,2), ALACAK decimal(18,2), KUR decimal(18,8))
INSERT INTO F0003D0012TBLCARIHAREKETLERI VALUES (100, 'TL', 1000, 200, 1), (100, 'TL', 0, 100, 0.000001), (101, 'USD', 0, 300, 1), (999, 'TL', 50, 0, 1)
CREATE TABLE F0003D0012TBLWSTAKSITLISATIS (IND int, MUSTERINO int, TARIH datetime, TUTAR decimal(18,2))
INSERT INTO F0003D0012TBLWSTAKSITLISATIS VALUES (1, 100, '2027-01-15', 350), (2, 100, '2027-02-15', 350), (3, 100, '2027-03-15', NULL)

CREATE TABLE F0003D0012TBLTAKSITGIRIS (IND int, BELGENO nvarchar(20))
INSERT INTO F0003D0012TBLTAKSITGIRIS VALUES (1, 'TK-1'), (2, 'TK-2'), (3, 'TK-3')
CREATE TABLE F0003D0012TBLCARGIRBASLIK (IND int, FIRMANO int, TARIH datetime)
INSERT INTO F0003D0012TBLCARGIRBASLIK VALUES (1, 101, '2026-10-01'), (2, 100, '2026-11-01'), (3, 100, '2026-11-05')
CREATE TABLE F0003D0012TBLCARGIRHAREKET (IND int, BELGELINK int, EVRAKNO int, FIRMANO int, IZAHAT int, VADE datetime, TUTAR decimal(18,2), KUR decimal(18,8),
    STATUS int, PARABIRIMI nvarchar(5), ACIKLAMA nvarchar(100), PORTNO int)
INSERT INTO F0003D0012TBLCARGIRHAREKET VALUES
    (1, 1, 1, 101, 5, '2027-01-10', 400, 1, 1, 'TL', N'Taksit 1', 0), (2, 1, 1, 101, 5, '2027-02-10', 400, 1, 1, 'TL', N'Taksit 2', 0),
    (3, 11, 2, 100, 2, '2027-03-01', 750, 1, 1, 'TL', N'Çek', 1), (4, 12, 2, 100, 2, '2027-04-01', 500, 1, 2, 'TL', N'Ciro çek', 2), (5, 13, 2, 999, 2, '2027-05-01', 60, 1, 1, 'TL', N'Bilinmeyen', 3),
    (6, 21, 3, 100, 3, '2027-03-20', 900, 1, 8, 'TL', N'Senet', 0), (7, 22, 3, 100, 3, '2027-04-20', 450, 1, 9, 'TL', N'Ciro senet', 0), (8, 23, 3, 101, 3, '2027-05-20', 80, 1, 8, 'USD', N'Döviz senet', 0)
CREATE TABLE F0003D0012TBLCARIGENELHAREKET (IND int, ISLEMIND int, FIRMANO int, ISLEMIZAHAT int, TAHSILLINK int, BORC decimal(18,2), ALACAK decimal(18,2), KUR decimal(18,8), BELGEIND int, BELGEIZAHAT int)
INSERT INTO F0003D0012TBLCARIGENELHAREKET VALUES
    (1, 1, 101, 5, 0, 400, 0, 1, 1, 13), (2, 2, 101, 5, 0, 400, 0, 1, 1, 13), (3, 0, 101, 0, 1, 0, 150, 1, 1, 13),
    (4, 3, 100, 2, 0, 0, 750, 1, 2, 13), (5, 4, 100, 2, 0, 0, 500, 1, 2, 13), (6, 5, 999, 2, 0, 0, 60, 1, 2, 13)
GO
CREATE VIEW F0003D0012VBASLIKLAR AS SELECT IND, FIRMANO, 13 AS BELGETIPI FROM F0003D0012TBLCARGIRBASLIK
GO
CREATE TABLE F0003D0012TBLCEKGIRIS (IND int, EVRAKNO int, KESIDEEDEN nvarchar(50), BELGENO nvarchar(20), SUBE nvarchar(30), KESIDETARIHI datetime,
    KESIDEYERI nvarchar(30), BANKAHESAPNO nvarchar(30), TAKIPNO nvarchar(20), BANKA int)
INSERT INTO F0003D0012TBLCEKGIRIS VALUES (11, 2, N'Vega Bir', 'VC-001', N'Merkez', '2026-12-01', N'İstanbul', '1001', 'T1', 1),
    (12, 2, N'Ciro Eden', 'VC-002', N'Merkez', '2026-12-01', N'İstanbul', '1002', 'T2', 2), (13, 2, '', 'VC-003', '', '2026-12-01', '', '1003', 'T3', 1)
CREATE TABLE F0003D0012TBLBANKTAHSILHAREKET (BELGELINK int, PORTNO int, IZAHAT int, TUTAR decimal(18,2), KUR decimal(18,8))
INSERT INTO F0003D0012TBLBANKTAHSILHAREKET VALUES (11, 9, 2, 10, 1), (12, 9, 2, 10, 1), (13, 9, 2, 10, 1)
CREATE TABLE F0003D0012TBLCARCIKHAREKET (BELGELINK int, IZAHAT int, STATUS int, FIRMANO int, BANKANO int, TUTAR decimal(18,2), VADE datetime, PARABIRIMI nvarchar(5), KUR decimal(18,8))
INSERT INTO F0003D0012TBLCARCIKHAREKET VALUES (12, 2, 3, 101, 0, 500, '2027-04-01', 'TL', 1),
    (31, 2, 1, 100, 1, 650, '2027-06-01', 'TL', 1), (32, 2, 1, 101, 2, 120, '2027-07-01', 'USD', 34.25), (33, 2, 1, 999, 1, 40, '2027-08-01', 'TL', 1),
    (41, 3, 8, 100, 0, 330, '2027-06-15', 'TL', 1), (42, 3, 8, 101, 0, 220, '2027-07-15', 'TL', 1), (43, 3, 8, 999, 0, 110, '2027-08-15', 'TL', 1),
    (22, 3, 10, 101, 0, 450, '2027-04-20', 'TL', 1)
CREATE TABLE F0003D0012TBLBANKGIRHAREKET (BELGELINK int, IZAHAT int, PORTNO int, EVRAKNO int, STATUS int)
INSERT INTO F0003D0012TBLBANKGIRHAREKET VALUES (99, 2, 1, 1, 20), (98, 3, 0, 1, 20), (97, 2, 0, 1, 1)
CREATE TABLE F0003D0012TBLBANKGIRBASLIK (IND int, BANKANO int)
INSERT INTO F0003D0012TBLBANKGIRBASLIK VALUES (1, 1), (2, 2), (3, 3)
CREATE TABLE F0003D0012TBLCEKCIKIS (IND int, BELGENO nvarchar(20), KESIDEEDEN nvarchar(50), KESIDEYERI nvarchar(30), KESIDETARIHI datetime, SUBE nvarchar(30), BANKAHESAPNO nvarchar(30))
INSERT INTO F0003D0012TBLCEKCIKIS VALUES (31, 'VK-001', N'Vega', N'İstanbul', '2026-12-01', N'Merkez', '5551'), (32, 'VK-002', N'Vega', N'İstanbul', '2026-12-02', N'Levent', '5552'), (33, 'VK-003', '', '', '2026-12-03', '', '')
CREATE TABLE F0003D0012TBLSENETCIKIS (IND int, BELGENO nvarchar(20), KESIDEEDEN nvarchar(50), KESIDETARIHI datetime)
INSERT INTO F0003D0012TBLSENETCIKIS VALUES (41, '7001', N'Vega', '2026-12-01'), (42, '7002', N'Vega', '2026-12-02'), (43, '7003', '', '2026-12-03')
CREATE TABLE F0003D0012TBLSENETGIRIS (IND int, SEHIR int, KESIDETARIHI datetime, KESIDEEDEN nvarchar(50), VERGIDAIRESI nvarchar(50), VERGINO nvarchar(20), BELGENO nvarchar(20))
INSERT INTO F0003D0012TBLSENETGIRIS VALUES (21, 1, '2026-12-01', N'Vega Bir', N'Kadıköy', '1234567890', '8001'), (22, 2, '2026-12-02', N'Vega Bir', '', '', '8002'), (23, 9, '2026-12-03', '', '', '', '8003')

CREATE TABLE F0003TBLBANKALAR (IND int, KOD nvarchar(20), ADI nvarchar(50), SUBE nvarchar(30), MUSBANKA int, TEL nvarchar(20), FAX nvarchar(20), YETKILI nvarchar(30), HESAPNO nvarchar(30), PARABIRIMI nvarchar(5))
INSERT INTO F0003TBLBANKALAR VALUES (1, 'VB01', N'Vega Ziraat', N'Merkez', 0, '', '', '', '1001', 'TL'), (2, 'VB02', N'Vega Garanti', N'Levent', 0, '', '', '', '2002', 'USD'),
    (3, 'VB03', N'', '', 0, '', '', '', '', 'TL'), (4, 'VM01', N'Müşteri Bankası', '', 1, '', '', '', '', 'TL')
CREATE TABLE F0003D0012TBLBANKAHAREKETLERI (BANKANO int, PARABIRIMI nvarchar(5), BORC decimal(18,2), ALACAK decimal(18,2))
INSERT INTO F0003D0012TBLBANKAHAREKETLERI VALUES (1, 'TL', 5000, 1000), (2, 'USD', 0, 700), (3, 'TL', 0, 0), (77, 'TL', 10, 0)

CREATE TABLE F0003TBLKDVGRUPLARI (IND int, KDV decimal(18,2), ACIKLAMA nvarchar(50), DEPARTMAN int)
INSERT INTO F0003TBLKDVGRUPLARI VALUES (1, 20, N'KDV %20', 1), (2, 10, N'KDV %10', 2), (3, 1, N'KDV %1', 3)
CREATE TABLE F0003TBLSTOKLAR (IND int, STOKKODU nvarchar(20), MALINCINSI nvarchar(100), RESIM varbinary(max), KOD1 nvarchar(30), KOD2 nvarchar(30), KOD3 nvarchar(30),
    KOD4 nvarchar(30), KOD5 nvarchar(30), KOD6 nvarchar(30), KOD7 nvarchar(30), KOD8 nvarchar(30), KOD9 nvarchar(30), KOD10 nvarchar(30), STATUS int,
    STOKTIPI int, KDVGRUBU int, ANABIRIM int, SERINO int, ALISFIYATI decimal(18,2), PRIM decimal(18,2), SONALISTARIHI datetime, MALIYET decimal(18,2),
    KARORANI decimal(18,2), ISK decimal(18,2), ALISKDVORANI decimal(18,2), RAFOMRU int, TAKSITSAYISI int, ISTIHBARAT nvarchar(100), DALISFIYATI decimal(18,2),
    APB nvarchar(5), OIV decimal(18,2), OTV decimal(18,2), STOKGRUPTANIMI nvarchar(30), ISKSATISFIYATI2 decimal(18,2), ISKSATISFIYATI3 decimal(18,2), ALISISKORANI decimal(18,2))
INSERT INTO F0003TBLSTOKLAR VALUES
    (100, 'VS001', N'Vega Gömlek', 0x89504E47, N'GİYİM', N'Vega Marka', '', '', N'İTALYA', '', '', '', N'BEYAZ', N'M', 1, 1, 1, 1000, 0, 40, 0, '2026-11-01', 40, 50, 0, 20, 0, 0, '', 0, 'TL', 0, 0, '', 0, 0, 0),
    (101, 'VS002', N'Vega Pantolon', NULL, N'GİYİM', '', '', '', '', '', '', '', N'SİYAH', N'L', 1, 1, 2, 1001, 0, 60, 0, '2026-11-01', 60, 40, 0, 10, 0, 0, '', 0, 'TL', 0, 0, '', 0, 0, 0),
    (102, 'VS003', N'Vega Pasif', NULL, N'GİYİM', '', '', '', '', '', '', '', '', '', 0, 1, 1, 1002, 0, 1, 0, NULL, 1, 0, 0, 20, 0, 0, '', 0, 'TL', 0, 0, '', 0, 0, 0),
    (103, 'VS004', N'Vega Kumaş', NULL, N'HAMMADDE', '', '', '', '', '', '', '', '', '', 1, 1, 3, 1003, 0, 5, 0, NULL, 5, 0, 0, 1, 0, 0, '', 0, 'TL', 0, 0, '', 0, 0, 0)
CREATE TABLE F0003TBLBIRIMLEREX (IND int, STOKNO int, BIRIMADI nvarchar(20), CARPAN decimal(18,2), EN decimal(18,2), BOY decimal(18,2), YUKSEKLIK decimal(18,2),
    HACIM decimal(18,2), AGIRLIK decimal(18,2), BARCODE nvarchar(20), BARCODESTD int, ACIKLAMA nvarchar(30), SATISFIYATI1 decimal(18,2), SATISFIYATI2 decimal(18,2),
    SATISFIYATI3 decimal(18,2), PB1 nvarchar(5), PB2 nvarchar(5), PB3 nvarchar(5), KDVDAHIL bit)
INSERT INTO F0003TBLBIRIMLEREX VALUES
    (1000, 100, 'ADET', 1, 0, 0, 0, 0, 0, '8692300000011', 1, '', 99, 90, 0, 'TL', 'TL', 'TL', 1),
    (1004, 100, 'KOLI', 10, 0, 0, 0, 0, 0, '8692300000028', 1, '', 950, 0, 0, 'TL', 'TL', 'TL', 1),
    (1001, 101, 'ADET', 1, 0, 0, 0, 0, 0, '8692300000035', 1, '', 120, 0, 0, 'USD', 'TL', 'TL', 1),
    (1002, 102, 'ADET', 1, 0, 0, 0, 0, 0, '8692300000042', 1, '', 2, 0, 0, 'TL', 'TL', 'TL', 1),
    (1003, 103, 'METRE', 1, 0, 0, 0, 0, 0, '8692300000059', 1, '', 8, 0, 0, 'TL', 'TL', 'TL', 1)
CREATE TABLE F0003TBLDEPOLAR (IND int, DEPOADI nvarchar(50))
INSERT INTO F0003TBLDEPOLAR VALUES (1, N'VEGA MERKEZ'), (2, N'VEGA ŞUBE'), (3, N'VEGA BOŞ')
CREATE TABLE F0003D0012TBLDEPOENVANTER (DEPO int, STOKNO int, ENVANTER decimal(18,2))
INSERT INTO F0003D0012TBLDEPOENVANTER VALUES (1, 100, 30), (1, 100, -5), (2, 101, -4), (1, 103, 100), (9, 100, 1)
CREATE TABLE F0003TBLURERECETELIST (IND int, STOKKODU nvarchar(20), MIKTAR decimal(18,2))
INSERT INTO F0003TBLURERECETELIST VALUES (1, 'VS001', 1), (2, 'VS002', 1), (3, 'VSYOK', 1)
CREATE TABLE F0003TBLURERECETE (EVRAKNO int, STOKKODU nvarchar(20), BIRIM nvarchar(20), MIKTAR decimal(18,2))
INSERT INTO F0003TBLURERECETE VALUES (1, 'VS004', 'METRE', 2.5), (2, 'VS004', 'METRE', 3), (3, 'VS004', 'METRE', 1)
