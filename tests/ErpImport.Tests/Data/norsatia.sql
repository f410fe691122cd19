-- A Norsatia source database for the importer tests: the tables and the view DPNorsatia reads,
-- three or more rows each, one of them with a harmless mistake (a blank name or an unknown code).
CREATE TABLE E_CariGurup (Adi nvarchar(50))
INSERT INTO E_CariGurup VALUES (N'NORS PERAKENDE'), (N'NORS TOPTAN'), (N'')
CREATE TABLE E_FiyatKodlari (Adi nvarchar(50))
INSERT INTO E_FiyatKodlari VALUES (N'SON KULLANICI'), (N'BAYİ FİYATI'), (N'TOPTAN FİYATI')
CREATE TABLE E_CariKart (CariKodu nvarchar(20), CariAdi nvarchar(100), GrupKodu nvarchar(50), DovizCinsi nvarchar(5), VergiDairesi nvarchar(50),
    VergiNumarası nvarchar(20), WebAdresi nvarchar(50), EMail nvarchar(50), Cariiskontosu1 decimal(18,2), Cariiskontosu2 decimal(18,2),
    Cariiskontosu3 decimal(18,2), Cariiskontosu4 decimal(18,2), Cariiskontosu5 decimal(18,2), Cariiskontosu6 decimal(18,2), CariVadesi int,
    VadeFarkıOranı decimal(18,2), FiyatKodu nvarchar(50), KurFesaplamaKodu nvarchar(20), KartNumarasi nvarchar(20), CariTakipSekli nvarchar(5),
    RiskLimiti decimal(18,2), TaksitOdemeGunu int, C_Ozel1 nvarchar(30), C_Ozel2 nvarchar(30), C_Ozel3 nvarchar(30), C_Ozel4 nvarchar(30),
    C_Ozel5 nvarchar(30), EkAdi nvarchar(50), PlasiyerKodu nvarchar(20), FaturaAdresNo nvarchar(5), SevkAdresNo nvarchar(5))
INSERT INTO E_CariKart VALUES
    ('N001', N'Norsatia Müşteri Bir', N'NORS PERAKENDE', 'TL', N'Kadıköy', '1234567890', 'www.bir.com', 'bir@ornek.com', 10, 5, 0, 0, 0, 0, 30, 2, N'SON KULLANICI', 'Satis', 'K-001', 'TL', 5000, 15, N'İSTANBUL', '', '', '', '', N'Bir', '', '1', '2'),
    ('N002', N'Norsatia Müşteri İki', N'NORS TOPTAN', 'USD', N'Çankaya', '12345678901', '', '', 0, 0, 0, 0, 0, 0, 0, 0, N'BAYİ FİYATI', 'Alis', '', 'USD', 0, 0, '', '', '', '', '', '', '', '', ''),
    ('N003', N'Üç''üncü Müşteri', N'YOK GRUP', 'TL', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, '', '', '', 'TL', 0, 0, '', '', '', '', '', '', '', '', '')
CREATE TABLE E_Adresler (id int, CariKodu nvarchar(20), CariYetkili nvarchar(50), Adresno nvarchar(5), Adres nvarchar(200), PostaKodu nvarchar(10),
    İl nvarchar(50), İlçe nvarchar(50), Ülke nvarchar(50), Telfonlar nvarchar(50), Faxlar nvarchar(50), Yön nvarchar(20), Uzaklık int,
    IslemMerkezi nvarchar(20), SubeAdi nvarchar(50), Bolge nvarchar(20), KargoFirmasi nvarchar(20), Kargoodemesi nvarchar(20), L nvarchar(10),
    E nvarchar(10), zg nvarchar(20), zs nvarchar(20))
INSERT INTO E_Adresler VALUES
    (1, 'N001', N'Ayşe', '1', N'Bağdat Cad. 10', '34700', N'İSTANBUL', N'KADIKÖY', N'TÜRKİYE', '02161112233', '', '', 0, '', '', '', '', '', '', '', N'SALI', ''),
    (2, 'N001', '', '2', N'Depo Sok. 2', '34700', N'İSTANBUL', N'ÜSKÜDAR', N'TÜRKİYE', '', '', '', 0, '', '', '', '', '', '', '', '', ''),
    (3, 'NYOK', '', '1', N'Sahipsiz Adres', '', N'İZMİR', N'KONAK', '', '', '', '', 0, '', '', '', '', '', '', '', '', '')
CREATE TABLE E_CariHareket (CariKodu nvarchar(20), CariAdi nvarchar(100), DovizCinsi nvarchar(5), Tutar decimal(18,2))
INSERT INTO E_CariHareket VALUES ('N001', N'Norsatia Müşteri Bir', 'TL', 150), ('N002', N'Norsatia Müşteri İki', 'USD', -80), ('NYOK', N'Bilinmeyen', 'TL', 10), ('N001', N'Norsatia Müşteri Bir', 'TL', 100)
GO
CREATE VIEW CariBakiyesi AS SELECT CariKodu, CariAdi, DovizCinsi, SUM(Tutar) Bakiye FROM E_CariHareket GROUP BY CariKodu, CariAdi, DovizCinsi
GO
CREATE TABLE E_Taksitler (id int, KartKodu nvarchar(20), VadeTarihi nvarchar(8), Borç decimal(18,2), Alacak decimal(18,2))
INSERT INTO E_Taksitler VALUES (1, 'N001', '20270115', 200, 0), (2, 'N001', '20270215', 150, 0), (3, 'N001', '20261201', 0, 100), (4, 'N002', '20270301', 40, 0)
CREATE TABLE E_Puan (CariKodu nvarchar(20), KazanilanPuan decimal(18,2), HarcanaPuan decimal(18,2))
INSERT INTO E_Puan VALUES ('N001', 100, 20), ('N002', 50, NULL), ('NYOK', 5, 0), ('N003', 10, 30)

CREATE TABLE E_Birim (Adi nvarchar(20), Pakette decimal(18,2))
INSERT INTO E_Birim VALUES ('ADET', 1), ('KOLI', 12), ('KG', 1)
CREATE TABLE E_Ana_Grup (Kod nvarchar(10), Adi nvarchar(50))
INSERT INTO E_Ana_Grup VALUES ('01', N'KIRTASİYE'), ('02', N'GIDA'), ('99', N'TANIMSIZ')
CREATE TABLE E_Alt_Grup (Kod nvarchar(10), AltGurup nvarchar(50), AnaGurup nvarchar(50))
INSERT INTO E_Alt_Grup VALUES ('0101', N'KALEM', N'KIRTASİYE'), ('0102', N'DEFTER', N'KIRTASİYE'), ('0201', N'ŞEKER', N'GIDA')
CREATE TABLE E_Departman (Departman nvarchar(50), Kod nvarchar(10), [Toptan Kdv] int, [Parekende Kdv] int)
INSERT INTO E_Departman VALUES (N'KIRTASIYE DEP', '1', 20, 20), (N'GIDA DEP', '2', 10, 10), ('', '3', 1, 1)
CREATE TABLE E_Stokkart (StokKodu nvarchar(20), StokAdi nvarchar(100), Birimi nvarchar(20), birim2 nvarchar(20), AnaGrup nvarchar(50),
    AltGurup nvarchar(50), AltGrup nvarchar(50), Cinsi nvarchar(20), PVergi int, TVergi int, Raf nvarchar(20), OzelKod1 nvarchar(30),
    OzelKod2 nvarchar(30), OzelKod3 nvarchar(30), OzelKod4 nvarchar(30), OzelKod5 nvarchar(30), Marka nvarchar(30), Departman nvarchar(50),
    KarOrani decimal(18,2), PrimOrani decimal(18,2), Puani decimal(18,2), IndirimOrani decimal(18,2), SeriNoTakibi nvarchar(5),
    En decimal(18,2), Boy decimal(18,2), Dik decimal(18,2), Ağırlık decimal(18,2), Açıklama nvarchar(50), DovizCinsi nvarchar(5),
    SaticiFirma1 nvarchar(20), MinSeviye decimal(18,2), Vade int)
INSERT INTO E_Stokkart VALUES
    ('NS001', N'Norsatia Kalem', 'ADET', 'KOLI', N'KIRTASİYE', N'KALEM', N'KALEM', N'Ticari Mal', 20, 20, N'RAF-A', N'ÖZEL A', N'ALMANYA', '', '', '', N'Faber', N'KIRTASIYE DEP', 25, 1, 2, 0, 'VAR', 1, 15, 1, 0.01, '', 'TL', '', 0, 0),
    ('NS002', N'Norsatia Defter', 'ADET', '', N'KIRTASİYE', N'DEFTER', N'DEFTER', N'Ticari Mal', 20, 20, '', '', '', '', '', '', N'Gıpta', N'KIRTASIYE DEP', 30, 0, 0, 0, 'H', 0, 0, 0, 0, '', 'TL', '', 0, 0),
    ('NS003', N'Toz Şeker', 'KG', '', N'GIDA', N'ŞEKER', N'ŞEKER', N'Ticari Mal', 10, 10, '', '', '', '', '', '', '', N'GIDA DEP', 10, 0, 0, 0, 'H', 0, 0, 0, 1, '', 'TL', '', 0, 0)
CREATE TABLE E_Fiyatlar (StokKodu nvarchar(20), AliFiyati decimal(18,2), AlisFiyTar nvarchar(10), AlisKdvsi int, Fiyatİsmi nvarchar(50),
    Fiyat decimal(18,2), ParaBirimiİsmi nvarchar(5), Kdv int)
INSERT INTO E_Fiyatlar VALUES ('NS001', 12, '20261101', 20, N'SON KULLANICI', 18, 'TL', 20), ('NS002', 6, '20261101', 20, N'SON KULLANICI', 9, 'TL', 20),
    ('NS003', 2.2, '20261101', 10, N'BAYİ FİYATI', 3, 'TL', 10)
CREATE TABLE E_Barkodlar (StokKodu nvarchar(20), Barkodu nvarchar(20), BagbiBirim nvarchar(20))
INSERT INTO E_Barkodlar VALUES ('NS001', '8680000000011', 'ADET'), ('NS001', '8680000000028', 'KOLI-12'), ('NS003', '8680000000035', 'KG')

CREATE TABLE E_Depolar (Adi nvarchar(50))
INSERT INTO E_Depolar VALUES (N'NORS MERKEZ DEPO'), (N'NORS ŞUBE DEPO'), (N'NORS BOŞ DEPO')
CREATE TABLE R_Stokenvanteri (Depo nvarchar(50), StokKodu nvarchar(20), Fiyat decimal(18,2), AliFiyati decimal(18,2), AlisKdvsi int, Miktar decimal(18,2), ParaBirimiİsmi nvarchar(5))
INSERT INTO R_Stokenvanteri VALUES (N'NORS MERKEZ DEPO', 'NS001', 18, 12, 20, 50, 'TL'), (N'NORS MERKEZ DEPO', 'NS002', 9, 6, 20, -3, 'TL'),
    (N'NORS ŞUBE DEPO', 'NS003', 3, 2.2, 10, 20, 'TL'), (N'NORS MERKEZ DEPO', 'NSYOK', 1, 1, 20, 5, 'TL')
CREATE TABLE E_Serino (StokKodu nvarchar(20), Depo nvarchar(50), Nerde nvarchar(10), Serino nvarchar(30))
INSERT INTO E_Serino VALUES ('NS001', N'NORS MERKEZ DEPO', 'Bizde', 'SN-0001'), ('NS001', N'NORS MERKEZ DEPO', 'Bizde', 'SN-0002'), ('NS001', N'NORS MERKEZ DEPO', N'Satıldı', 'SN-0003')

CREATE TABLE E_Banka (id int, BankaKodu nvarchar(10), Adi nvarchar(50), SubeKodu nvarchar(10), SubeAdi nvarchar(50), HesapNo nvarchar(30), DovizCinsi nvarchar(5), IBAN nvarchar(40))
INSERT INTO E_Banka VALUES (1, 'NB01', N'Ziraat Vadesiz', '001', N'Merkez', '111111', 'TL', 'TR000000000000000000000001'),
    (2, 'NB02', N'İş Bankası Döviz', '002', N'Levent', '222222', 'USD', ''), (3, 'NB03', '', '003', '', '333333', 'TL', ''),
    (4, 'NB04', N'Uzun Numaralı', '004', N'Şube', '1234567890123456789012', 'TL', '')
CREATE TABLE E_Kredikartlari (id int, KartNo nvarchar(20), Kartadı nvarchar(50), HesapNo nvarchar(30), DovizCinsi nvarchar(5), BankaAdı nvarchar(50),
    ŞubeAdı nvarchar(50), KartUzerindekiIsim nvarchar(50), KartNumarasi nvarchar(30), KartTipi nvarchar(20), KartLimiti decimal(18,2),
    KesimGunu int, SonOdemeGunu int, Açıklama nvarchar(50), CCV nvarchar(5), SonKullanma nvarchar(10))
INSERT INTO E_Kredikartlari VALUES (4, 'NK01', N'Şirket Kartı', '444444', 'TL', N'Garanti', N'Merkez', N'ÖRNEK', '5400000000000001', 'Kredi', 20000, 5, 15, '', '', ''),
    (5, 'NK02', N'Yedek Kart', '555555', 'TL', N'Garanti', N'Merkez', N'ÖRNEK', '5400000000000002', 'Kredi', 5000, 10, 20, '', '', ''),
    (6, 'NK03', N'Garanti Kart Üç', '666666', 'TL', N'Garanti', '', '', '5400000000000003', 'Kredi', 0, 1, 1, '', '', '')
CREATE TABLE E_PosTanimlari (id int, Posno nvarchar(20), PosAdı nvarchar(50), SubeAdı nvarchar(50), BankaHEsapNo nvarchar(30), BankaAdı nvarchar(50),
    DovizCinsi nvarchar(5), GeçişSuresi int, SüreTuru nvarchar(10), komisyon decimal(18,2), Açıklma nvarchar(50))
INSERT INTO E_PosTanimlari VALUES (7, 'NP01', N'Ziraat POS', N'Merkez', '111111', N'Ziraat', 'TL', 1, N'Gün', 1.5, ''),
    (8, 'NP02', N'Akbank POS', N'Merkez', '777777', N'Akbank', 'TL', 30, N'Gün', 2, ''), (9, 'NP03', N'Yapı Kredi POS', '', '888888', N'Yapı Kredi', 'TL', 0, '', 0, '')
CREATE TABLE E_Kasa (CBPAdı nvarchar(50), İşlemDöviz nvarchar(5), TakipBorcu decimal(18,2), TakipAlacak decimal(18,2))
INSERT INTO E_Kasa VALUES (N'Ziraat Vadesiz', 'TL', 1000, 200), (N'Şirket Kartı', 'TL', 0, 300), (N'Akbank POS', 'TL', 400, 0), (N'Bilinmeyen Hesap', 'TL', 5, 0)

CREATE TABLE E_Cek (CekID int, Çektürü nvarchar(20), ÇekNerde nvarchar(20), ÇekNo nvarchar(20), İşlemTarihi nvarchar(8), VadeTarihi nvarchar(8),
    CekSahibiKodu nvarchar(20), CekSahibiAdı nvarchar(50), Alacak decimal(18,2), Borç decimal(18,2), DövizCisi nvarchar(5), DovizKuru decimal(18,4),
    CiroKodu nvarchar(20), KeşideYeri nvarchar(50), BankaAdı nvarchar(50), SubeAdi nvarchar(50), HesapNo nvarchar(30))
INSERT INTO E_Cek VALUES
    (11, N'Müşteri Çeki', N'Pörtföyde', 'MC-001', '20261201', '20270110', 'N001', '', 0, 500, 'TL', 1, '', N'İstanbul', N'Ziraat', N'Merkez', '1001'),
    (12, N'Müşteri Çeki', N'Ciroda', 'MC-002', '20261201', '20270210', 'N001', N'Bir Ltd', 0, 300, 'TL', 1, 'N002', N'İstanbul', N'Akbank', N'Merkez', '1002'),
    (13, N'Müşteri Çeki', N'Takasta', 'MC-003', '20261201', '20270310', 'NYOK', N'Bilinmeyen', 0, 200, 'TL', 1, 'NB01', N'İzmir', N'Ziraat', N'Konak', '1003'),
    (14, N'Kendi Çekimiz', N'Verildi', 'KC-001', '20261201', '20270115', 'N002', '', 400, 0, 'TL', 1, '', N'İstanbul', N'Ziraat', N'Merkez', '111111'),
    (15, N'Kendi Çekimiz', N'Verildi', 'KC-002', '20261205', '20270215', 'N002', N'İki AŞ', 250, 0, 'USD', 34.25, '', N'İstanbul', N'Yeni Banka', N'Merkez', '999999'),
    (16, N'Kendi Çekimiz', N'Verildi', 'KC-003', '20261205', '20270315', 'NYOK', '', 100, 0, 'TL', 1, '', '', N'Ziraat', N'Merkez', '111111')
CREATE TABLE E_Senet (CekID int, Çektürü nvarchar(20), ÇekNerde nvarchar(20), ÇekNo nvarchar(20), İşlemTarihi nvarchar(8), VadeTarihi nvarchar(8),
    CekSahibiKodu nvarchar(20), CekSahibiAdı nvarchar(50), Alacak decimal(18,2), Borç decimal(18,2), DövizCisi nvarchar(5), DovizKuru decimal(18,4),
    CiroKodu nvarchar(20), KeşideYeri nvarchar(50))
INSERT INTO E_Senet VALUES
    (21, N'Müşteri Seneti', N'Pörtföyde', 'S-5001', '20261201', '20270120', 'N001', '', 0, 700, 'TL', 1, '', N'İstanbul'),
    (22, N'Müşteri Seneti', N'Ciroda', '5002', '20261201', '20270220', 'N001', N'Bir Ltd', 0, 350, 'TL', 1, 'N002', N'İstanbul'),
    (23, N'Müşteri Seneti', N'Teminatta', '5003', '20261201', '20270320', 'NYOK', '', 0, 120, 'TL', 1, 'NB02', N'İzmir'),
    (24, N'Kendi Senetimiz', N'Verildi', '6001', '20261201', '20270125', 'N002', '', 600, 0, 'TL', 1, '', N'İstanbul'),
    (25, N'Kendi Senetimiz', N'Verildi', '6002', '20261201', '20270225', 'N002', N'İki AŞ', 150, 0, 'TL', 1, '', N'İstanbul'),
    (26, N'Kendi Senetimiz', N'Verildi', '6003', '20261201', '20270325', 'NYOK', '', 90, 0, 'TL', 1, '', '')
