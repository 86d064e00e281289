-- Database of the downloads that the Cruscotto records (Form1: Insert into download values (codice, programma, data, versione))
CREATE DATABASE IF NOT EXISTS cruscottogestgare;
CREATE TABLE IF NOT EXISTS cruscottogestgare.download (
  Codice_Societa VARCHAR(50),
  Programma VARCHAR(50),
  DataOra DATETIME,
  Versione VARCHAR(50)
);
