-- An Advan source database for the importer tests: the tables DPAdvan reads, three or more rows
-- each, one with a harmless mistake (a blank name or an unknown code).
CREATE TABLE FIYATADLARI (ID int, AD nvarchar(50))
INSERT INTO FIYATADLARI VALUES (1, N'PEŞİN SATIŞ'), (2, N'ADVAN TOPTAN'), (3, N'ADVAN BAYİ')
CREATE TABLE IL (ID int, ADI nvarchar(50))
INSERT INTO IL VALUES (1, N'İSTANBUL'), (2, N'KADIKÖY'), (3, N'ANKARA'), (4, N'ÇANKAYA')
CREATE TABLE CARI (ID int, TURU int, ADI nvarchar(100), ADRES nvarchar(200), IL int, ILCE int, VERGIDAIRE nvarchar(50), VERGINO nvarchar(20),
    TELEFONCEP nvarchar(20), TELEFONEV nvarchar(20), TELEFONIS nvarchar(20), EMAIL nvarchar(50), LIMIT decimal(18,2), DOGUMTARIHI datetime,
    EVLILIKTARIHI datetime, MUSTERIKARTNO nvarchar(20), INDIRIM decimal(18,2), FIYATNO int, LOKASYONID int, SIFRESI nvarchar(10), RAPOR int,
    IPTAL int, SATIRIPTAL int, FIYATDEGISTIRME int, PERSEONELODEMESI int, ESKIFISTEDEGISIKLIK int, GARSONMU int, SUBE nvarchar(20),
    HESAPNO nvarchar(20), IBAN nvarchar(40), STOK int, KART int, IKRAM int)
INSERT INTO CARI VALUES
    (1, 1, N'Advan Müşteri Bir', N'Moda Cad. 5', 1, 2, N'Kadıköy', '1234567890', '5321112233', '2161112233', '2162223344', 'bir@advan.com', 1000, '1985-04-03', NULL, 'AK-001', 5, 2, 1, '', 0, 0, 0, 0, 0, 0, 0, '', '', '', 0, 0, 0),
    (2, 2, N'Advan Tedarikçi', '', 3, 4, N'Çankaya', '12345678901', '', '', '', '', 0, NULL, NULL, '', 0, 9, 1, '', 0, 0, 0, 0, 0, 0, 0, '', '', '', 0, 0, 0),
    (3, 1, N'', NULL, 99, 98, '', '', '', '', '', '', 0, NULL, NULL, '', 0, 1, 1, '', 0, 0, 0, 0, 0, 0, 0, '', '', '', 0, 0, 0)
CREATE TABLE CARIBAKIYE (ID int, PARABIRIMI nvarchar(5), BORC decimal(18,2), ALACAK decimal(18,2))
INSERT INTO CARIBAKIYE VALUES (1, 'TL', 500, 100), (2, '$', 0, 250), (1, 'TL', 50, 0), (77, 'TL', 10, 0)
CREATE TABLE STOKGRUP (ID int, ADI nvarchar(50), USTID int, YAZICI int, ZEMINRENGI int, MOUSERENGI int, KISAYOL int, GARSONIYE int, SIRA int, ENCOK int)
INSERT INTO STOKGRUP VALUES (1, N'ADVAN İÇECEK', 0, 0, 0, 0, 0, 0, 1, 0), (2, N'ADVAN SICAK', 1, 0, 0, 0, 0, 0, 2, 0), (3, N'ADVAN SOĞUK', 1, 0, 0, 0, 0, 0, 3, 0)
CREATE TABLE DEPARTMAN (ID int, ADI nvarchar(50), KDV int)
INSERT INTO DEPARTMAN VALUES (1, N'Mutfak', 10), (2, N'Bar', 20), (3, '', 1)
CREATE TABLE BIRIM (ID int, ADI nvarchar(20), CARPAN decimal(18,2))
INSERT INTO BIRIM VALUES (1, 'ADET', 1), (2, 'PAKET', 6), (3, 'LITRE', 1)
CREATE TABLE STOK (ID int, ADI nvarchar(100), STOKGRUPID int, DEPARTMANID int, INDIRIM int, PUAN int, KAR int, AKTIF int, KULLANIMSURESI int)
INSERT INTO STOK VALUES (1, N'Advan Çay', 2, 1, 0, 1, 25, 1, 0), (2, N'Advan Ayran', 3, 2, 0, 0, 30, 1, 0), (3, N'Advan Pasif', 3, 2, 0, 0, 0, 0, 0), (4, N'Advan Su', 99, 1, 0, 0, 10, 1, 0)
CREATE TABLE STOKBARKOD (STOKID int, BIRIMID int, BARKOD nvarchar(20), ALISFIYATI decimal(18,2), FIYAT1 decimal(18,2), FIYAT2 decimal(18,2),
    FIYAT3 decimal(18,2), FIYAT4 decimal(18,2), FIYAT5 decimal(18,2))
INSERT INTO STOKBARKOD VALUES (1, 1, '8690100000011', 2, 5, 4.5, 0, 0, 0), (1, 2, '8690100000028', 11, 28, 25, 0, 0, 0), (2, 1, '8690100000035', 3, 7, 6, 0, 0, 0), (4, 3, '8690100000042', 1, 2, 0, 0, 0, 0)
CREATE TABLE LOKASYON (ID int, USTID int, ADI nvarchar(50))
INSERT INTO LOKASYON VALUES (1, 0, N'ADVAN MERKEZ'), (2, 0, N'ADVAN ŞUBE'), (3, 1, N'ADVAN MUTFAK')
CREATE TABLE STOK_LISTESI (ID int, ADI nvarchar(100), LOKASYON nvarchar(50), MIKTAR decimal(18,2), BARKOD nvarchar(20), FIYAT1 decimal(18,2))
INSERT INTO STOK_LISTESI VALUES (1, N'Advan Çay', N'ADVAN MERKEZ', 40, '', 5), (2, N'Advan Ayran', N'ADVAN MERKEZ', -6, '', 7), (88, N'Bilinmeyen', N'ADVAN MERKEZ', 3, '', 1), (4, N'Advan Su', N'ADVAN ŞUBE', NULL, '', 2)
