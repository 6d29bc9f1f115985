CREATE TABLE ayarlar (tarih TEXT, secim TEXT);
INSERT INTO ayarlar (tarih, secim) VALUES ('', NULL);
CREATE TABLE Testler (id INTEGER PRIMARY KEY, adi TEXT, testtipi TEXT, kitapadi TEXT, uniteadi TEXT, testadi TEXT, testkodu TEXT, testtipbilgisi TEXT, etiket TEXT);
CREATE TABLE Bolum (id INTEGER PRIMARY KEY, testkodu TEXT, adi TEXT, cevapanahtari_A TEXT, cevapanahtari_B TEXT, kitapcikturu TEXT, cevapformulu TEXT, bolumtipi INTEGER, sira INTEGER);
CREATE TABLE Alan (id INTEGER PRIMARY KEY, X1 INTEGER, X2 INTEGER, Y1 INTEGER, Y2 INTEGER, karakterler TEXT, alanmode INTEGER, cevapmode INTEGER, testkodu TEXT, sira INTEGER);
CREATE TABLE Soru (id INTEGER PRIMARY KEY, bolumid INTEGER, soruno INTEGER, kazanim TEXT, video TEXT, joker TEXT, testno TEXT);
CREATE TABLE Testtype (id INTEGER PRIMARY KEY, x1 INTEGER, x2 INTEGER, y1 INTEGER, y2 INTEGER, karakter TEXT, alanmodu INTEGER, cevapmodu INTEGER, formtipi INTEGER, data TEXT);
